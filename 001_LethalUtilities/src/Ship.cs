/*
 * When the DoorInSpace setting is anything other than DoesNothing, a Harmony prefix sets the
 * hangar ship door's buttonsEnabled field to true each time PlayDoorAnimation is called, before
 * the original method runs.
 */
using BepInEx.Configuration;
using GameNetcodeStuff;
using HarmonyLib;
using UnityEngine;


namespace LethalUtilities;

internal class ShipSettings
{
    public static ConfigEntry<bool> ConfigEnabled = UtilsMod.ShipConfig.Bind<bool>("Active Settings", "ConfigEnabled", false, "Whether or not the ShipConfig executes.");
    public static ConfigEntry<DoorInSpace> DoorInSpaceOptions = UtilsMod.ShipConfig.Bind<DoorInSpace>("Ship Settings", "DoorInSpace", DoorInSpace.DoesNothing, "Settings for the door while in space.");
}
internal class ShipPatch
{
    [HarmonyPatch(typeof(HangarShipDoor), "PlayDoorAnimation")]
    [HarmonyPrefix]
    private static void SetPlayDoorAnimation(HangarShipDoor __instance, ref bool ___buttonsEnabled)
    {
        // A prefix that returns void cannot skip the original method, so this one only changes the
        // field.
        if (ShipSettings.DoorInSpaceOptions.Value == DoorInSpace.DoesNothing) return;
        __instance.buttonsEnabled = true;
    }
}
