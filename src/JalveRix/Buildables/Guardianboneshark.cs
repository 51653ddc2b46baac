/*
 * Registers a retextured copy of the game's Boneshark as a new creature using Nautilus. Textures
 * come from the mod's Assets folder: the main one is required and aborts registration when absent,
 * while the illumination one is optional and only adds emission when present. The CloneTemplate's
 * ModifyPrefab callback writes both into the clone's materials. Six deep grand reef spawn entries
 * are then attached and the prefab is registered.
 */
using Nautilus.Assets;
using Nautilus.Assets.Gadgets;
using Nautilus.Utility;
using Nautilus.Assets.PrefabTemplates;
using System.IO;
using System.Reflection;
using UnityEngine;

namespace  Variants
{
    public static class GuardianBoneshark
    {
        /// <summary>
        /// Identity handed to both the CustomPrefab and the CloneTemplate, so the clone carries
        /// this TechType rather than the Boneshark's.
        /// </summary>
        public static PrefabInfo Info { get; } =
            PrefabInfo.WithTechType(
                "guardianboneshark",
                "Guardian Boneshark",
                "A mysterious variant of the Boneshark",
                "English"
            );

        /// <summary>
        /// Folder named Assets beside the mod assembly; every texture path below is joined onto it.
        /// </summary>
        public static string AssetsFolderPath { get; } =
            Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "Assets");

        public static void Register()
        {
            CustomPrefab guardianPrefab = new CustomPrefab(Info);

            // Load main texture
            string mainTexturePath = Path.Combine(AssetsFolderPath, "guardiantexture.png");
            Texture2D mainTexture = ImageUtils.LoadTextureFromFile(mainTexturePath);

            // A null from the loader is treated as fatal: the method returns without
            // guardianPrefab ever getting a game object, spawns or registration.
            if (mainTexture == null)
            {
                Debug.LogError($"Failed to load main texture from {mainTexturePath}");
                return;
            }
            Debug.Log($"Successfully loaded main texture from {mainTexturePath}");

            // Load illumination texture
            string illumTexturePath = Path.Combine(AssetsFolderPath, "guardianillum.png");
            Texture2D illumTexture = ImageUtils.LoadTextureFromFile(illumTexturePath);

            // This is only logged; a null illumTexture later makes the whole emission block in
            // ModifyPrefab skip.
            if (illumTexture == null)
            {
                Debug.LogWarning($"No illumination texture found at {illumTexturePath}");
            }
            else
            {
                Debug.Log($"Successfully loaded illumination texture from {illumTexturePath}");
            }

            // The clone starts from the stock Boneshark prefab; the callback below edits only its
            // renderers' materials, reusing the textures loaded above.
            var template = new CloneTemplate(Info, TechType.BoneShark)
            {
                ModifyPrefab = prefab =>
                {
                    // Inactive child objects are included because of the true argument.
                    var renderers = prefab.GetComponentsInChildren<Renderer>(true);
                    foreach (var renderer in renderers)
                    {
                        foreach (var material in renderer.materials)
                        {
                            // Replaces the base texture on every material of every renderer,
                            // whatever that material originally showed.
                            material.mainTexture = mainTexture;
                            Debug.Log($"Applied main texture to material: {material.name}");

                            // Apply illumination texture if found
                            if (illumTexture != null)
                            {
                                // Different shaders might use different property names for illumination
                                // Try common names
                                if (material.HasProperty("_Illum"))
                                {
                                    // Checked in the fixed order _Illum, then _EmissionMap, then
                                    // _IllumTex; the first property the shader has wins and the
                                    // rest are not set.
                                    material.SetTexture("_Illum", illumTexture);
                                    Debug.Log($"Applied illumination texture to material: {material.name} using _Illum");
                                }
                                else if (material.HasProperty("_EmissionMap"))
                                {
                                    material.SetTexture("_EmissionMap", illumTexture);
                                    Debug.Log($"Applied illumination texture to material: {material.name} using _EmissionMap");
                                }
                                else if (material.HasProperty("_IllumTex"))
                                {
                                    material.SetTexture("_IllumTex", illumTexture);
                                    Debug.Log($"Applied illumination texture to material: {material.name} using _IllumTex");
                                }
                                else
                                {
                                    Debug.LogWarning($"Could not find appropriate property for illumination texture on material: {material.name}");
                                }

                                // Enable emission
                                material.EnableKeyword("_EMISSION");
                                material.EnableKeyword("MARMO_EMISSION");
                                // The keywords and the realtime emissive flag are applied whenever
                                // illumTexture exists, even if none of the three properties
                                // matched above.
                                material.globalIlluminationFlags = MaterialGlobalIlluminationFlags.RealtimeEmissive;

                                // Set the emission color to white (important for the emission to show)
                                if (material.HasProperty("_EmissionColor"))
                                {
                                    // White leaves the illumination texture's colours unchanged;
                                    // shaders without _EmissionColor keep their own value.
                                    material.SetColor("_EmissionColor", Color.white);
                                }
                            }
                        }
                    }
                }
            };

            guardianPrefab.SetGameObject(template);

            // Uses the same BiomeData shape as the params calls in the other files, passed as an
            // explicit array. Four entries use 0.05 and two use 0.1, so the mining outpost
            // interior and the blue tunnel are listed at twice the chance of the other deep grand
            // reef biomes.
            guardianPrefab.SetSpawns(new[] {
                new LootDistributionData.BiomeData
                {
                    biome = BiomeType.DeepGrandReef_SandDunes,
                    count = 1,
                    probability = 0.05f
                },
                new LootDistributionData.BiomeData
                {
                    biome = BiomeType.DeepGrandReef_MarineRelayInterior,
                    count = 1,
                    probability = 0.05f
                },
                new LootDistributionData.BiomeData
                {
                    biome = BiomeType.DeepGrandReef_BlackReef,
                    count = 1,
                    probability = 0.05f
                },
                new LootDistributionData.BiomeData
                {
                    biome = BiomeType.DeepGrandReef_MiningOutpostInterior,
                    count = 1,
                    probability = 0.1f
                },
                new LootDistributionData.BiomeData
                {
                    biome = BiomeType.DeepGrandReef_BlueTunnel,
                    count = 1,
                    probability = 0.1f
                },
                new LootDistributionData.BiomeData
                {
                    biome = BiomeType.DeepGrandReef_BlackReefCaverns_CarpetTunnel,
                    count = 1,
                    probability = 0.05f
                }
            });

            // Must follow SetGameObject and SetSpawns so that the registered prefab includes them.
            guardianPrefab.Register();
        }
    }
}
