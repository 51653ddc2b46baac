// Plain stand-in for UnityEngine, the game engine that Subnautica runs on (a host program that can't be had here).
// It holds only what the mod and the Nautilus replacement call: objects, renderers and materials that keep what
// they are given so it can be read back, and a Debug that prints each line with its level.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Imitates just enough of the engine for the mod to run here. Debug writes each message to the
    /// console with a level tag. Instantiate copies a whole object tree, giving each cloned
    /// renderer new materials, and Material keeps its textures, colors and keywords so they can be
    /// read back.
    /// </summary>
    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine($"[Log] {message}");

        public static void LogWarning(object message) => Console.WriteLine($"[Warning] {message}");

        public static void LogError(object message) => Console.WriteLine($"[Error] {message}");
    }

    public class Object
    {
        public string name { get; set; }

        public static GameObject Instantiate(GameObject original)
        {
            GameObject copy = original.Copy();
            copy.name = original.name + "(Clone)";
            return copy;
        }
    }

    public class GameObject : Object
    {
        readonly List<Component> components = new();
        readonly List<GameObject> children = new();

        public GameObject(string name) => this.name = name;

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T();
            components.Add(component);
            return component;
        }

        public GameObject AddChild(string name)
        {
            var child = new GameObject(name);
            children.Add(child);
            return child;
        }

        /// <summary>
        /// includeInactive is ignored and every child counts, while Unity leaves out inactive
        /// children unless it is true.
        /// </summary>
        public T[] GetComponentsInChildren<T>(bool includeInactive) =>
            components.OfType<T>().Concat(children.SelectMany(c => c.GetComponentsInChildren<T>(includeInactive))).ToArray();

        internal GameObject Copy()
        {
            var copy = new GameObject(name);
            copy.components.AddRange(components.Select(c => c.Copy()));
            copy.children.AddRange(children.Select(c => c.Copy()));
            return copy;
        }
    }

    public class Component : Object
    {
        internal virtual Component Copy() => (Component)MemberwiseClone();
    }

    public class MonoBehaviour : Component { }

    public class Renderer : Component
    {
        /// <summary>
        /// The getter hands back the stored array itself, while Unity's returns a new array of
        /// material instances.
        /// </summary>
        public Material[] materials { get; set; } = new Material[0];

        internal override Component Copy() => new Renderer { materials = materials.Select(m => new Material(m)).ToArray() };
    }

    public class Texture : Object { }

    public class Texture2D : Texture
    {
        public Texture2D(byte[] data) => this.data = data;

        public byte[] data { get; }
    }

    public enum MaterialGlobalIlluminationFlags { None, RealtimeEmissive }

    public struct Color
    {
        public float r, g, b, a;

        public static Color white => new Color { r = 1f, g = 1f, b = 1f, a = 1f };

        public override string ToString() => $"RGBA({r:F3}, {g:F3}, {b:F3}, {a:F3})";
    }

    public class Material : Object
    {
        readonly HashSet<string> properties;
        readonly Dictionary<string, Texture> textures = new();
        readonly Dictionary<string, Color> colors = new();
        readonly List<string> keywords = new();

        // A material whose shader has these properties.
        public Material(string name, params string[] properties)
        {
            this.name = name;
            this.properties = new HashSet<string>(properties);
        }

        public Material(Material source) : this(source.name, source.properties.ToArray())
        {
            foreach (var t in source.textures) textures[t.Key] = t.Value;
            foreach (var c in source.colors) colors[c.Key] = c.Value;
            keywords.AddRange(source.keywords);
            globalIlluminationFlags = source.globalIlluminationFlags;
        }

        public Texture mainTexture { get => GetTexture("_MainTex"); set => SetTexture("_MainTex", value); }

        public string[] shaderKeywords => keywords.ToArray();

        public MaterialGlobalIlluminationFlags globalIlluminationFlags { get; set; }

        public bool HasProperty(string name) => properties.Contains(name);

        public void SetTexture(string name, Texture value) => textures[name] = value;

        public Texture GetTexture(string name) => textures.TryGetValue(name, out var t) ? t : null;

        public void SetColor(string name, Color value) => colors[name] = value;

        public Color GetColor(string name) => colors.TryGetValue(name, out var c) ? c : default;

        public void EnableKeyword(string keyword)
        {
            if (!keywords.Contains(keyword)) keywords.Add(keyword);
        }
    }
}
