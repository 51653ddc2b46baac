// Working replacement for Nautilus, the Subnautica modding library (not served by any registry here). It holds only
// what the mod calls, and does that work for real on the game stand-in's tables: new TechTypes with their names,
// prefabs cloned from the game's own, and their spawns.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Nautilus.Assets.PrefabTemplates;
using UnityEngine;

namespace Nautilus.Assets
{
    public class PrefabInfo
    {
        static readonly Dictionary<string, TechType> techTypes = new();

        public string ClassID { get; private set; }

        public TechType TechType { get; private set; }

        // A new TechType for the class id, past the game's own, with its name and description kept for the game.
        public static PrefabInfo WithTechType(string classId, string displayName, string description, string language = "English")
        {
            if (!techTypes.TryGetValue(classId, out var techType))
                techTypes[classId] = techType = (TechType)(Enum.GetValues(typeof(TechType)).Cast<int>().Max() + 1 + techTypes.Count);
            Language.TechTypes[(language, techType)] = (displayName, description);
            return new PrefabInfo { ClassID = classId, TechType = techType };
        }
    }

    public class CustomPrefab
    {
        readonly PrefabInfo info;
        Func<GameObject> getObject;
        internal LootDistributionData.BiomeData[] spawns = new LootDistributionData.BiomeData[0];

        public CustomPrefab(PrefabInfo info) => this.info = info;

        public void SetGameObject(CloneTemplate template) => getObject = template.GetGameObject;

        // Makes the prefab known to the game and adds its spawns to the game's loot distribution.
        public void Register()
        {
            PrefabDatabase.Prefabs[info.ClassID] = (info.TechType, getObject);
            foreach (var spawn in spawns)
                LootDistributionData.Spawns.Add((spawn.biome, info.ClassID, spawn.count, spawn.probability));
        }
    }
}

namespace Nautilus.Assets.Gadgets
{
    public static class GadgetExtensions
    {
        public static CustomPrefab SetSpawns(this CustomPrefab customPrefab, params LootDistributionData.BiomeData[] biomesToSpawnIn)
        {
            customPrefab.spawns = biomesToSpawnIn;
            return customPrefab;
        }
    }
}

namespace Nautilus.Assets.PrefabTemplates
{
    public class CloneTemplate
    {
        readonly TechType techTypeToClone;

        public CloneTemplate(PrefabInfo info, TechType techTypeToClone) => this.techTypeToClone = techTypeToClone;

        public Action<GameObject> ModifyPrefab { get; set; }

        // A copy of the game's own prefab, changed by ModifyPrefab; the original stays as it was.
        internal GameObject GetGameObject()
        {
            GameObject copy = UnityEngine.Object.Instantiate(PrefabDatabase.GamePrefabs[techTypeToClone]);
            ModifyPrefab?.Invoke(copy);
            return copy;
        }
    }
}

namespace Nautilus.Utility
{
    public static class ImageUtils
    {
        // A texture made from the file's bytes and named after the file, or null when there is no file.
        public static Texture2D LoadTextureFromFile(string filePathToImage)
        {
            if (!File.Exists(filePathToImage))
                return null;
            return new Texture2D(File.ReadAllBytes(filePathToImage)) { name = Path.GetFileNameWithoutExtension(filePathToImage) };
        }
    }
}
