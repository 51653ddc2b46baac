/*
 * Registers a retextured clone of the game's Stalker as a new creature through Nautilus. Unlike
 * the other variants, it loads a single texture, stalker.png, from the Assets folder beside the
 * assembly. It replaces only the main texture on the clone's materials, with no illumination or
 * emission changes, then adds four spawn entries and registers.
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
    public static class MossyStalker
    {
        /// <summary>
        /// Identity shared by the CustomPrefab and the Stalker clone.
        /// </summary>
        public static PrefabInfo Info { get; } =
            PrefabInfo.WithTechType(
                "mossystalker",
                "Mossy Stalker",
                "Overgrown Stalker",
                "English"
            );
        public static string AssetsFolderPath { get; } =
            Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "Assets");

        public static void Register()
        {
            CustomPrefab stalkerPrefab = new CustomPrefab(Info);
            string TexturePath = Path.Combine(AssetsFolderPath, "stalker.png");
            Texture2D mainTexture = ImageUtils.LoadTextureFromFile(TexturePath);

            // With no texture the method returns before the clone, spawns or registration are set
            // up.
            if (mainTexture == null)
            {
                Debug.LogError($"Failed to load main texture from {TexturePath}");
                return;
            }
            Debug.Log($"Successfully loaded main texture from {TexturePath}");

            var template = new CloneTemplate(Info, TechType.Stalker)
            {
                ModifyPrefab = prefab =>
                {
                    // Inactive children are included, and every material of every renderer gets
                    // the one texture, so emission and other properties stay as the Stalker had
                    // them.
                    var renderers = prefab.GetComponentsInChildren<Renderer>(true);
                    foreach (var renderer in renderers)
                    {
                        foreach (var material in renderer.materials)
                        {
                            material.mainTexture = mainTexture;
                            Debug.Log($"Applied main texture to material: {material.name}");
                        }
                    }
                }
            };

            stalkerPrefab.SetGameObject(template);

            // All four treader path and stalker tunnel entries share count 1 and probability 0.2,
            // so the Mossy Stalker is listed with the same odds in each.
            stalkerPrefab.SetSpawns(new[] {
                new LootDistributionData.BiomeData
                {
                    biome = BiomeType.GrandReef_TreaderPath,
                    count = 1,
                    probability = 0.2f
                },
                new LootDistributionData.BiomeData
                {
                    biome = BiomeType.GrandReef_TreaderPathEntrance,
                    count = 1,
                    probability = 0.2f
                },
                new LootDistributionData.BiomeData
                {
                    biome = BiomeType.GrandReef_GrandCoveCaverns_StalkerTunnel,
                    count = 1,
                    probability = 0.2f
                },
                new LootDistributionData.BiomeData
                {
                    biome = BiomeType.GrandReef_GrandCoveCaverns_StalkerTunnelTop,
                    count = 1,
                    probability = 0.2f
                }
            });

            // This is the last step, run after the game object and spawns are attached.
            stalkerPrefab.Register();
        }
    }
}
