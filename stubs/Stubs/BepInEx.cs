// Plain stand-in for BepInEx, the mod loader that Subnautica mods are plugged into (a host program that can't be had
// here): the base class of a plug-in and the attribute that marks one. The host program under stubs/Host loads them.
using System;
using UnityEngine;

namespace BepInEx
{
    public abstract class BaseUnityPlugin : MonoBehaviour { }

    [AttributeUsage(AttributeTargets.Class)]
    public class BepInPlugin : Attribute
    {
        /// <summary>
        /// This stub drops the GUID, while BepInEx keeps it as the plug-in's unique id.
        /// </summary>
        public BepInPlugin(string GUID, string Name, string Version) => (this.Name, this.Version) = (Name, Version);

        public string Name { get; }

        public string Version { get; }
    }
}
