/*
 * Creates a new creature by cloning the game's Shuttlebug prefab through Nautilus and retexturing
 * the copy. Register loads a required main texture and an optional illumination texture from the
 * Assets folder beside the mod assembly. It then builds a CloneTemplate whose ModifyPrefab
 * callback applies both textures to every material, attaches biome spawn data and registers the
 * prefab. A missing main texture ends the sequence before anything is registered.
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
    public static class GlowBug
    {
        /// <summary>
        /// Class id, display name, tooltip and language of the new creature, shared by the
        /// CustomPrefab and the CloneTemplate below.
        /// </summary>
        public static PrefabInfo Info { get; } =
            PrefabInfo.WithTechType(
                "shuttleglow",
                "glow bug",
                "5th cousin to the shuttlebug",
                "English"
            );
        /// <summary>
        /// Built from the executing assembly's location, so textures are read from an Assets folder
        /// next to the mod's DLL, not from the game's working directory.
        /// </summary>
        public static string AssetsFolderPath { get; } =
            Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "Assets");

        public static void Register()
        {
            CustomPrefab bugPrefab = new CustomPrefab(Info);

            // Load main texture
            string mainTexturePath = Path.Combine(AssetsFolderPath, "jumper.png");
            Texture2D mainTexture = ImageUtils.LoadTextureFromFile(mainTexturePath);

            // Returning here skips cloning, spawns and registration, so this creature never exists
            // in the game.
            if (mainTexture == null)
            {
                Debug.LogError($"Failed to load main texture from {mainTexturePath}");
                return;
            }
            Debug.Log($"Successfully loaded main texture from {mainTexturePath}");

            // Load illumination texture
            string illumTexturePath = Path.Combine(AssetsFolderPath, "jumperillum.png");
            Texture2D illumTexture = ImageUtils.LoadTextureFromFile(illumTexturePath);

            // A missing illumination file is tolerated: illumTexture stays null, the clones get
            // only the main texture and emission is left untouched.
            if (illumTexture == null)
            {
                Debug.LogWarning($"No illumination texture found at {illumTexturePath}");
            }
            else
            {
                Debug.Log($"Successfully loaded illumination texture from {illumTexturePath}");
            }

            // The lambda captures both textures, so every clone built from the Shuttlebug copy
            // shares these two Texture2D objects; only materials are changed, not behaviour.
            var template = new CloneTemplate(Info, TechType.Shuttlebug)
            {
                ModifyPrefab = prefab =>
                {
                    // Passing true includes inactive children, so hidden parts are retextured too.
                    var renderers = prefab.GetComponentsInChildren<Renderer>(true);
                    foreach (var renderer in renderers)
                    {
                        foreach (var material in renderer.materials)
                        {
                            material.mainTexture = mainTexture;
                            Debug.Log($"Applied main texture to material: {material.name}");

                            // Apply illumination texture if found
                            if (illumTexture != null)
                            {
                                // Different shaders might use different property names for illumination
                                // Try common names
                                if (material.HasProperty("_Illum"))
                                {
                                    // Only the first matching property gets the texture, in the
                                    // order _Illum, _EmissionMap, _IllumTex; a shader with both
                                    // _Illum and _EmissionMap gets it on _Illum only.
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
                                    // There is no early exit here: the emission keywords below are
                                    // still enabled on a material that received no illumination
                                    // map.
                                    Debug.LogWarning($"Could not find appropriate property for illumination texture on material: {material.name}");
                                }

                                // Enable emission
                                material.EnableKeyword("_EMISSION");
                                material.EnableKeyword("MARMO_EMISSION");
                                material.globalIlluminationFlags = MaterialGlobalIlluminationFlags.RealtimeEmissive;

                                // Set the emission color to white (important for the emission to show)
                                if (material.HasProperty("_EmissionColor"))
                                {
                                    material.SetColor("_EmissionColor", Color.white);
                                }
                            }
                        }
                    }
                }
            };

            bugPrefab.SetGameObject(template);

            // Each entry gives a biome, how many to place and a chance; the bones biome at 0.15
            // gets under a third of the 0.5 given to the two lava zone chambers and the thermal
            // plant.
            bugPrefab.SetSpawns(
                new LootDistributionData.BiomeData
                {
                    biome = BiomeType.GrandReef_Lost_River_Bones,
                    count = 1,
                    probability = 0.15f
                },
                new LootDistributionData.BiomeData
                {
                    biome = BiomeType.GrandReef_Lost_River_LavaZoneChamber,
                    count = 1,
                    probability = 0.5f
                },
                new LootDistributionData.BiomeData
                {
                    biome = BiomeType.GrandReef_Lost_River_LavaZoneTransitionChamber,
                    count = 1,
                    probability = 0.5f
                },
                new LootDistributionData.BiomeData
                {
                    biome = BiomeType.GrandReef_Lost_River_ThermalPlant,
                    count = 1,
                    probability = 0.5f
                }
            );

            // Comes last so the game object and spawns set above are included in the registration.
            bugPrefab.Register();
        }
    }
}
