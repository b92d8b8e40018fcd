// Stand-in for BepInEx 5, the plug-in loader, which is not to be had here: the plug-in attribute and
// base class, the game's paths, a chainloader that starts the plug-ins, and HarmonyX's PatchAll(Type).
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace BepInEx
{
    [AttributeUsage(AttributeTargets.Class)]
    public class BepInPlugin : Attribute
    {
        public string Name { get; }
        public Version Version { get; }

        public BepInPlugin(string GUID, string Name, string Version)
        {
            this.Name = Name;
            this.Version = new Version(Version);
        }
    }

    public abstract class BaseUnityPlugin : MonoBehaviour { }

    public static class Paths
    {
        /// <summary>BepInEx/config in the game's folder, which is the current folder; the host may
        /// set another.</summary>
        public static string ConfigPath { get; set; } = Path.Combine(Directory.GetCurrentDirectory(), "BepInEx", "config");
    }
}

namespace BepInEx.Bootstrap
{
    public static class Chainloader
    {
        /// <summary>Creates each [BepInPlugin] class of the plug-in assemblies as a component on one
        /// game object and calls its Awake, as BepInEx and Unity do.</summary>
        public static void Start(params Assembly[] pluginAssemblies)
        {
            var manager = new GameObject("BepInEx_Manager");
            foreach (Type type in pluginAssemblies.SelectMany(assembly => assembly.GetTypes()).Where(type => type.IsDefined(typeof(BepInPlugin))))
            {
                BepInPlugin info = type.GetCustomAttribute<BepInPlugin>();
                Console.WriteLine($"[Info   :   BepInEx] Loading [{info.Name} {info.Version}]");
                Component plugin = manager.AddComponent(type);
                type.GetMethod("Awake", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    ?.Invoke(plugin, BindingFlags.DoNotWrapExceptions, null, null, null);
            }
        }
    }
}

namespace HarmonyLib
{
    public static class HarmonyXExtensions
    {
        /// <summary>HarmonyX's overload, which Lib.Harmony lacks: applies the patches of one class.</summary>
        public static void PatchAll(this Harmony harmony, Type type) => harmony.CreateClassProcessor(type).Patch();
    }
}
