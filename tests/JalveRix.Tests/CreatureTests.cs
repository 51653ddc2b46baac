using UnityEngine;
using Variants;
using Xunit;

// Tests move the mod's PNGs and change the game's prefabs: none may run beside another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class CreatureTests
{
    /// <summary>
    /// The PNGs the mod loads are looked for here, in an Assets folder beside the test binaries.
    /// </summary>
    static readonly string AssetsFolder = Path.Combine(AppContext.BaseDirectory, "Assets");

    // Starts the mod in a game with nothing registered, as the host program does.
    static void StartMod()
    {
        // Names in Language.TechTypes are not cleared, but PrefabInfo hands back the same TechType
        // for a class id, so a second start overwrites them rather than adding more.
        PrefabDatabase.Prefabs.Clear();
        LootDistributionData.Spawns.Clear();
        Program.StartPlugins(typeof(Plugin).Assembly);
    }

    /// <summary>
    /// Swaps Console.Out for a buffer so that Debug lines can be returned as text; the finally
    /// restores the real console even when the action throws.
    /// </summary>
    static string Logged(Action action)
    {
        var log = new StringWriter();
        var console = Console.Out;
        Console.SetOut(log);
        try
        {
            action();
            return log.ToString();
        }
        finally
        {
            Console.SetOut(console);
        }
    }

    /// <summary>
    /// Every material on every renderer in the object and all its children.
    /// </summary>
    static Material[] Materials(GameObject creature) =>
        creature.GetComponentsInChildren<Renderer>(true).SelectMany(r => r.materials).ToArray();

    [Fact]
    public void Starting_the_plugin_registers_the_four_creatures()
    {
        StartMod();

        // Order sorts the keys, so the test does not depend on dictionary order.
        Assert.Equal(new[] { "guardianboneshark", "lavaprowler", "mossystalker", "shuttleglow" }, PrefabDatabase.Prefabs.Keys.Order());
    }

    [Theory]
    [InlineData("shuttleglow", "glow bug", "5th cousin to the shuttlebug", TechType.Shuttlebug, "jumper", "jumperillum",
        "GrandReef_Lost_River_Bones 1 0.15, GrandReef_Lost_River_LavaZoneChamber 1 0.5, GrandReef_Lost_River_LavaZoneTransitionChamber 1 0.5, GrandReef_Lost_River_ThermalPlant 1 0.5")]
    [InlineData("guardianboneshark", "Guardian Boneshark", "A mysterious variant of the Boneshark", TechType.BoneShark, "guardiantexture", "guardianillum",
        "DeepGrandReef_SandDunes 1 0.05, DeepGrandReef_MarineRelayInterior 1 0.05, DeepGrandReef_BlackReef 1 0.05, DeepGrandReef_MiningOutpostInterior 1 0.1, DeepGrandReef_BlueTunnel 1 0.1, DeepGrandReef_BlackReefCaverns_CarpetTunnel 1 0.05")]
    [InlineData("lavaprowler", "Lava Prowler", "A relative to the River Prowler. Migrated to hotter climates over thousands of years.", TechType.RiverPrawn, "prowlertexture", "prowlerillum",
        "GrandReef_Quartz_TreaderPath 2 0.1, GrandReef_Quartz_TreaderPathLowerEntrance 2 0.1, GrandReef_Lava_LavaBoulevard 5 0.2, GrandReef_Lava_CityEntranceCaverns 2 0.2, GrandReef_Lava_Lifepod13Cove 2 0.2, GrandReef_Lava_LostRiverConnection 2 0.2, " +
        "GrandReef_Lava_LavaLakes 2 0.1, GrandReef_Lava_LavaBoulevardUpperCavern 2 0.2, GrandReef_Lava_LostRiverChamber 2 0.1, GrandReef_Lava_EyesChamber 1 0.1, GrandReef_Lava_CaveEntrance 1 0.1")]
    [InlineData("mossystalker", "Mossy Stalker", "Overgrown Stalker", TechType.Stalker, "stalker", null,
        "GrandReef_TreaderPath 1 0.2, GrandReef_TreaderPathEntrance 1 0.2, GrandReef_GrandCoveCaverns_StalkerTunnel 1 0.2, GrandReef_GrandCoveCaverns_StalkerTunnelTop 1 0.2")]
    public void Each_creature_comes_out_as_its_file_describes(string classId, string name, string description, TechType cloned, string mainTexture, string glowTexture, string spawns)
    {
        StartMod();

        var (techType, getObject) = PrefabDatabase.Prefabs[classId];
        // New TechTypes are numbered past the enum's last value: with Stalker at 4, the first one
        // minted is 5, which is not defined.
        Assert.False(Enum.IsDefined(techType));
        Assert.Equal((name, description), Language.TechTypes[("English", techType)]);
        var creature = getObject();
        // The "(Clone)" suffix shows the object came from Instantiate of the game's prefab for
        // that TechType.
        Assert.Equal(cloned + "(Clone)", creature.name);
        Assert.All(Materials(creature), material =>
        {
            Assert.Equal(mainTexture, material.mainTexture.name);
            Assert.Equal(glowTexture, material.GetTexture("_Illum")?.name);
            Assert.Equal(glowTexture == null ? new string[0] : new[] { "_EMISSION", "MARMO_EMISSION" }, material.shaderKeywords);
            Assert.Equal(glowTexture == null ? MaterialGlobalIlluminationFlags.None : MaterialGlobalIlluminationFlags.RealtimeEmissive, material.globalIlluminationFlags);
            Assert.Equal(glowTexture == null ? default : Color.white, material.GetColor("_EmissionColor"));
        });
        // The clone's renderers got new materials, so giving them a main texture must leave the
        // game's originals without one.
        Assert.All(Materials(PrefabDatabase.GamePrefabs[cloned]), material => Assert.Null(material.mainTexture));
        // Spawns are appended in the order they were passed to SetSpawns, so the expected string
        // lists them in that order.
        Assert.Equal(spawns, string.Join(", ", LootDistributionData.Spawns.Where(s => s.classId == classId).Select(s => $"{s.biome} {s.count} {s.probability}")));
    }

    [Theory]
    [InlineData("jumper.png", "[Error] Failed to load main texture", false)]
    [InlineData("jumperillum.png", "[Warning] No illumination texture found", true)]
    public void A_missing_texture_is_logged_and_a_missing_main_texture_leaves_the_creature_out(string file, string logged, bool registered)
    {
        string path = Path.Combine(AssetsFolder, file);
        // Moving the file away makes it missing for this run. Tests run one at a time, so no other
        // test sees it gone.
        File.Move(path, path + ".away");
        try
        {
            Assert.Contains(logged, Logged(StartMod));

            // A missing main texture leaves the glow bug out entirely, with no prefab and no
            // spawns, so 3 prefabs remain. A missing glow texture still registers all 4, but
            // without an _Illum texture.
            Assert.Equal(registered, PrefabDatabase.Prefabs.ContainsKey("shuttleglow"));
            Assert.Equal(registered ? 4 : 0, LootDistributionData.Spawns.Count(s => s.classId == "shuttleglow"));
            Assert.Equal(registered ? 4 : 3, PrefabDatabase.Prefabs.Count);
            if (registered)
                Assert.All(Materials(PrefabDatabase.Prefabs["shuttleglow"].getObject()), material => Assert.Null(material.GetTexture("_Illum")));
        }
        finally
        {
            File.Move(path + ".away", path);
        }
    }

    [Theory]
    [InlineData("_EmissionMap", true)]
    [InlineData("_IllumTex", true)]
    [InlineData("_Color", false)]
    public void The_glow_goes_on_the_first_illumination_property_the_material_has(string property, bool glows)
    {
        // The game's Shuttlebug prefab is static and shared, so its materials are saved here and
        // put back in the finally block.
        var model = PrefabDatabase.GamePrefabs[TechType.Shuttlebug].GetComponentsInChildren<Renderer>(true)[0];
        var gameMaterials = model.materials;
        model.materials = new[] { new Material("test", "_MainTex", property) };
        try
        {
            StartMod();
            Material material = null;
            // ModifyPrefab runs only when getObject is called, not during StartMod, so the warning
            // is captured around that call.
            string log = Logged(() => material = Materials(PrefabDatabase.Prefabs["shuttleglow"].getObject())[0]);

            Assert.Equal(glows ? "jumperillum" : null, material.GetTexture(property)?.name);
            // "_Color" is not one of the illumination properties, so no texture is set and the
            // warning names the material.
            Assert.Equal(!glows, log.Contains("[Warning] Could not find appropriate property for illumination texture on material: test"));
        }
        finally
        {
            model.materials = gameMaterials;
        }
    }
}
