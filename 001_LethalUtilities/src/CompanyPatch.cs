/*
 * Changes the Company desk and bell: deposit wait time, bell cooldown, daily buying rate, and how
 * hostile the desk's monster is. All values come from CompanySettings, and the numeric ones are
 * left alone at their defaults.
 */
using BepInEx.Logging;
using GameNetcodeStuff;
using HarmonyLib;

namespace LethalUtilities;

internal class CompanyPatch
{
    [HarmonyPatch(typeof(DepositItemsDesk), "Start")]
    [HarmonyPrefix]
    static void PatchDepositDesk (ref float ___grabObjectsWaitTime)
    {
        // 10 is the entry's default, so the game's own wait time is kept.
        if (CompanySettings.GrabObjectsWaitTime.Value == 10f) return;
        ___grabObjectsWaitTime = CompanySettings.GrabObjectsWaitTime.Value;
    }

    /// <summary>
    /// Runs for every InteractTrigger that starts, but only the company's bell (BellDinger) is
    /// changed. Both fields are set so they begin equal.
    /// </summary>
    [HarmonyPatch(typeof(InteractTrigger), "Start")]
    [HarmonyPostfix]
    static void PatchBellCooldown (InteractTrigger __instance, ref float ___cooldownTime, ref float ___currentCooldownValue)
    {
        if (CompanySettings.BellCooldown.Value == 1f || __instance.name != "BellDinger") return;
        ___cooldownTime = CompanySettings.BellCooldown.Value;
        ___currentCooldownValue = ___cooldownTime;
    }

    [HarmonyPatch(typeof(TimeOfDay), "SetBuyingRateForDay")]
    [HarmonyPostfix]
    static void SetBuyingRateForDay ()
    {
        if (!CompanySettings.AlwaysFullBuyingRate.Value) return;
        // As a postfix, this overwrites whatever rate the game just set for the day.
        StartOfRound.Instance.companyBuyingRate = 1f;
    }

    [HarmonyPatch(typeof(DepositItemsDesk), "Attack")]
    [HarmonyPrefix]
    static bool PatchPreAttack (DepositItemsDesk __instance)
    {
        // OnlyVerbal skips the original Attack. Instead it resets the attack timer, adds 6
        // patience, opens the door if shut and calls MakeLoudNoise(2).
        if (CompanySettings.SetMonsterAggression.Value == MonsterAggression.OnlyVerbal)
        {
            __instance.timeSinceAttacking = 0f;
            __instance.patienceLevel += 6f;
            if (!__instance.doorOpen) __instance.OpenShutDoor(true);
            __instance.MakeLoudNoise(2);
            return false;
        } else return true;
    }

    [HarmonyPatch(typeof(DepositItemsDesk), "Update")]
    [HarmonyPostfix]
    static void PatchDepositItems (ref float ___patienceLevel)
    {
        if (CompanySettings.SetMonsterAggression.Value != MonsterAggression.NonHostile) return;
        // Runs after every Update, so patience is pinned at 3 each frame.
        ___patienceLevel = 3f;
    }
}
