using BepInEx;
using BepInEx.Logging;
using GameNetcodeStuff;
using HarmonyLib;
using Unity.Netcode;
using UnityEngine;

namespace LethalUtilities
{
    /// <summary>
    /// Holds no patches; it declares nothing and changes no game behaviour.
    /// </summary>
    internal class MapPatch
    {
    }
}
