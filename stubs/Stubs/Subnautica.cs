// Plain stand-in for Subnautica's own game code (a host program that can't be had here): the TechTypes the mod
// clones, the biomes it names, and the plain tables where the game keeps its prefabs, spawns and names.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// These are only the TechTypes cloned here; the game's enum has many more. New TechTypes therefore
/// start right after Stalker in this stub.
/// </summary>
public enum TechType { None, Shuttlebug, BoneShark, RiverPrawn, Stalker }

public enum BiomeType
{
    DeepGrandReef_BlackReef, DeepGrandReef_BlackReefCaverns_CarpetTunnel, DeepGrandReef_BlueTunnel,
    DeepGrandReef_MarineRelayInterior, DeepGrandReef_MiningOutpostInterior, DeepGrandReef_SandDunes,
    GrandReef_GrandCoveCaverns_StalkerTunnel, GrandReef_GrandCoveCaverns_StalkerTunnelTop,
    GrandReef_Lava_CaveEntrance, GrandReef_Lava_CityEntranceCaverns, GrandReef_Lava_EyesChamber,
    GrandReef_Lava_LavaBoulevard, GrandReef_Lava_LavaBoulevardUpperCavern, GrandReef_Lava_LavaLakes,
    GrandReef_Lava_Lifepod13Cove, GrandReef_Lava_LostRiverChamber, GrandReef_Lava_LostRiverConnection,
    GrandReef_Lost_River_Bones, GrandReef_Lost_River_LavaZoneChamber, GrandReef_Lost_River_LavaZoneTransitionChamber,
    GrandReef_Lost_River_ThermalPlant, GrandReef_Quartz_TreaderPath, GrandReef_Quartz_TreaderPathLowerEntrance,
    GrandReef_TreaderPath, GrandReef_TreaderPathEntrance
}

public class LootDistributionData
{
    public class BiomeData
    {
        public BiomeType biome;
        public int count;
        public float probability;
    }

    // What the game spawns where: biome, class id, count, probability.
    public static readonly List<(BiomeType biome, string classId, int count, float probability)> Spawns = new();
}

public static class PrefabDatabase
{
    // The prefabs that mods add, by class id: their TechType, and how the game gets an object of them.
    public static readonly Dictionary<string, (TechType techType, Func<GameObject> getObject)> Prefabs = new();

    // The game's own prefabs: a creature named after its TechType whose model has one material of the creature shader.
    public static readonly Dictionary<TechType, GameObject> GamePrefabs =
        new[] { TechType.Shuttlebug, TechType.BoneShark, TechType.RiverPrawn, TechType.Stalker }.ToDictionary(t => t, t =>
        {
            var creature = new GameObject(t.ToString());
            creature.AddChild("model").AddComponent<Renderer>().materials =
                new[] { new Material(t + "_material", "_MainTex", "_Illum", "_EmissionColor") };
            return creature;
        });
}

public static class Language
{
    // The display name and description of each TechType, by language.
    public static readonly Dictionary<(string language, TechType techType), (string name, string description)> TechTypes = new();
}
