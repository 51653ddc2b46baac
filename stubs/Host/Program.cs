// Stand-in host: does BepInEx's part and the game's, and no more. It loads the mod from the plugins folder given,
// starts each plug-in as BepInEx and Unity would, then shows, as the game, each creature that was registered.
using System.Reflection;
using BepInEx;
using UnityEngine;

public static class Program
{
    public static void Main(string[] args)
    {
        foreach (var dll in Directory.GetFiles(args[0], "*.dll", SearchOption.AllDirectories))
            StartPlugins(Assembly.LoadFrom(dll));

        foreach (var (classId, (techType, getObject)) in PrefabDatabase.Prefabs)
        {
            var (name, description) = Language.TechTypes[("English", techType)];
            Console.WriteLine($"\n{classId}: TechType {techType}, \"{name}\": {description}");
            foreach (var spawn in LootDistributionData.Spawns.Where(s => s.classId == classId))
                Console.WriteLine($"  spawns in {spawn.biome}: count {spawn.count}, probability {spawn.probability}");
            var creature = getObject();
            Console.WriteLine($"  object {creature.name}");
            foreach (var material in creature.GetComponentsInChildren<Renderer>(true).SelectMany(r => r.materials))
            {
                var glow = new[] { "_Illum", "_EmissionMap", "_IllumTex" }.FirstOrDefault(p => material.GetTexture(p) != null);
                Console.WriteLine($"  material {material.name}: main texture {material.mainTexture?.name ?? "none"}, " +
                    $"glow {(glow == null ? "none" : $"{material.GetTexture(glow).name} on {glow}")}, " +
                    $"keywords [{string.Join(" ", material.shaderKeywords)}], GI {material.globalIlluminationFlags}, " +
                    $"emission {material.GetColor("_EmissionColor")}");
            }
        }
    }

    // Creates each class marked [BepInPlugin] and calls its Awake, as BepInEx and Unity do.
    public static void StartPlugins(Assembly assembly)
    {
        // Plug-ins start in the order GetTypes returns them. BepInEx instead sorts them by their
        // declared dependencies.
        foreach (var type in assembly.GetTypes().Where(t => t.IsSubclassOf(typeof(BaseUnityPlugin))))
        {
            var plugin = type.GetCustomAttribute<BepInPlugin>();
            if (plugin == null)
                continue;
            Console.WriteLine($"Loading [{plugin.Name} {plugin.Version}]");
            var instance = Activator.CreateInstance(type);
            type.GetMethod("Awake", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(instance, null);
        }
    }
}
