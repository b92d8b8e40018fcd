/*
 * Keeps the end-of-round prop despawn from seeing a wiped-out crew when LoseUponDeath is not
 * ScrapOnly. A prefix on DespawnPropsAtEndOfRound saves and clears StartOfRound's allPlayersDead
 * flag, and a postfix puts the saved value back, so the flag reads false only while that method
 * runs.
 */
using BepInEx.Configuration;
using GameNetcodeStuff;
using HarmonyLib;
using UnityEngine;

namespace LethalUtilities;
internal class RoundSettings
{
    public static ConfigEntry<bool> ConfigEnabled = UtilsMod.RoundConfig.Bind<bool>("Active Settings", "ConfigEnabled", false, "Whether or not the RoundConfig executes.");
    public static ConfigEntry<UponDeathShipLoses> LoseUponDeath = UtilsMod.RoundConfig.Bind<UponDeathShipLoses>("Round Settings", "LoseUponDeath", UponDeathShipLoses.ScrapOnly, "What you lose when everybody dies.");
}
internal class RoundPatch
{
    /// <summary>
    /// Carries the real flag from the prefix to the postfix. It only holds a meaningful value after
    /// the prefix has run for the same call.
    /// </summary>
    public static bool AllPlayersDead;

    [HarmonyPatch(typeof(RoundManager), "DespawnPropsAtEndOfRound")]
    [HarmonyPrefix]
    private static void PreSkipPropDespawn()
    {
        if(RoundSettings.LoseUponDeath.Value == UponDeathShipLoses.ScrapOnly) return;
        AllPlayersDead = StartOfRound.Instance.allPlayersDead;
        StartOfRound.Instance.allPlayersDead = false;
    }
    [HarmonyPatch(typeof(RoundManager), "DespawnPropsAtEndOfRound")]
    [HarmonyPostfix]
    private static void PostSkipPropDespawn()
    {
        // Mirrors the prefix's check, so the flag is restored only in the cases where the prefix
        // cleared it.
        if (RoundSettings.LoseUponDeath.Value == UponDeathShipLoses.ScrapOnly) return;
        StartOfRound.Instance.allPlayersDead = AllPlayersDead;
    }
}
