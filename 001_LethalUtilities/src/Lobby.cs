/*
 * Turns off the game's NoPunctuation name filtering whenever the lobby UsernameFiltering setting
 * is anything but Default. Three Harmony prefixes target the same-named method on three game
 * classes and share one rule, so all three places behave alike.
 */
using BepInEx.Configuration;
using GameNetcodeStuff;
using HarmonyLib;

namespace LethalUtilities;

internal class LobbySettings
{
    public static ConfigEntry<bool> ConfigEnabled = UtilsMod.LobbyConfig.Bind<bool>("Active Settings", "ConfigEnabled", false, "Whether or not the LobbyConfig executes. (NOT TESTED)");
    /// <summary>
    /// Only the Default value is tested below, so every other UsernameFilter value gives the same
    /// unfiltered result.
    /// </summary>
    public static ConfigEntry<UsernameFilter> UsernameFiltering = UtilsMod.LobbyConfig.Bind<UsernameFilter>("Lobby Settings", "UsernameFiltering", UsernameFilter.Default, "How names should be filtered.");
}
internal class LobbyPatch
{
    [HarmonyPatch(typeof(PlayerControllerB), "NoPunctuation")]
    [HarmonyPrefix]
    public static bool PlayerNoPunctuation(ref string __result, string input)
    {
        // Returning true lets the original method run and return its own filtered result. Setting
        // __result and returning false skips the original, so the caller gets the input unchanged.
        if (LobbySettings.UsernameFiltering.Value == UsernameFilter.Default) return true;
        __result = input;
        return false;
    }

    [HarmonyPatch(typeof(GameNetworkManager), "NoPunctuation")]
    [HarmonyPrefix]
    public static bool NetworkNoPunctuation(ref string __result, string input)
    {
        if (LobbySettings.UsernameFiltering.Value == UsernameFilter.Default) return true;
        __result = input;
        return false;
    }

    [HarmonyPatch(typeof(StartOfRound), "NoPunctuation")]
    [HarmonyPrefix]
    public static bool RoundNoPunctuation(ref string __result, string input)
    {
        if (LobbySettings.UsernameFiltering.Value == UsernameFilter.Default) return true;
        __result = input;
        return false;
    }
}
