/*
 * Replaces the HUD clock text with a 24-hour form and decides where the clock is shown, both from
 * HUDSettings.
 */
using GameNetcodeStuff;
using BepInEx.Logging;
using HarmonyLib;
using TMPro;
using UnityEngine;

namespace LethalUtilities;

internal class HUDPatch
{
    [HarmonyPatch(typeof(HUDManager), "SetClock")]
    [HarmonyPrefix]
    static bool Patch24HourClock (ref TextMeshProUGUI ___clockNumber, ref float timeNormalized, ref float numberOfHours)
    {
        if (HUDSettings.TimeDisplay.Value == ClockType.Display12Hour) return true;
        // Adds 360 minutes so that 0 maps to 6:00. For example, timeNormalized 0.5 over 18 hours
        // gives 540 + 360 = 900, which is hour 15, minute 0, shown as "15:00", or "1500" without
        // the colon.
        int totalMinutes = (int)(timeNormalized * (60f * numberOfHours)) + 360;
        int hour = totalMinutes / 60;
        int minute = totalMinutes % 60;
        // TrimStart drops leading zeros, so "06:00" shows as "6:00".
        ___clockNumber.text = $"{hour:00}{(HUDSettings.TimeDisplay.Value == ClockType.Display24Hour ? ":" : "")}{minute:00}".TrimStart('0');

        return false;
    }

    [HarmonyPatch(typeof(TimeOfDay), "SetInsideLightingDimness")]
    [HarmonyPostfix]
    public static void PatchClockVisibility()
    {
        // Returns when all three flags are at their defaults, leaving visibility to the game.
        if (!HUDSettings.ViewClockInShip.Value &&
            HUDSettings.ViewClockOutside.Value &&
            !HUDSettings.ViewClockInBuilding.Value) return;

        PlayerControllerB player = GameNetworkManager.Instance.localPlayerController;
        if (player.isPlayerDead) return;

        bool insideFactory = player.isInsideFactory;
        bool inShip = player.isInHangarShipRoom;
        bool showClock = insideFactory && HUDSettings.ViewClockInBuilding.Value ||
            inShip && HUDSettings.ViewClockInShip.Value ||
            !insideFactory && !inShip && HUDSettings.ViewClockOutside.Value;

        HUDManager.Instance.SetClockVisible(showClock);
    }
}
