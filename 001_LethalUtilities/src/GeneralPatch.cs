/*
 * Overrides the ship's saved item cap from GeneralSettings and always turns off the boot-up
 * screen.
 */
using BepInEx.Logging;
using HarmonyLib;

namespace LethalUtilities;

internal class GeneralPatch
{
    [HarmonyPatch(typeof(StartOfRound), "Awake")] [HarmonyPostfix]
    static void PatchMaxItemCapacity(ref int ___maxShipItemCapacity)
    {
        // 45 is the default, so the game's value is kept.
        if (GeneralSettings.SaveItemCount.Value == 45) return;
        ___maxShipItemCapacity = GeneralSettings.SaveItemCount.Value;
    }

    [HarmonyPatch(typeof(InitializeGame), "Awake")]
    [HarmonyPrefix]
    static void SkipBoot(ref bool ___runBootUpScreen)
    {
        ___runBootUpScreen = false;
    }
}
