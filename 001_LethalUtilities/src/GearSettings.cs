/*
 * Binds the gear config entries that GearPatch reads, grouped by item. Each is created when the
 * class's static fields initialize from UtilsMod.GearConfig.
 */
using BepInEx.Configuration;
using BepInEx.Logging;
using UnityEngine;

namespace LethalUtilities;

internal class GearSettings
{
    public static ConfigEntry<bool> ConfigEnabled =
        UtilsMod.GearConfig.Bind("Active Settings", "ConfigEnabled", false,
        "Whether or not the GearConfig executes.");
    /// <summary>
    /// Used for flashlights whose itemId is not 1; InfProFlashlight covers itemId 1.
    /// </summary>
    public static ConfigEntry<bool> InfFlashlight =
        UtilsMod.GearConfig.Bind("Flashlight Settings", "InfFlashlight", false,
        "Whether or not the flashlight has infinite energy.");
    public static ConfigEntry<bool> InfProFlashlight =
        UtilsMod.GearConfig.Bind("Flashlight Settings", "InfProFlashlight", false,
        "Whether or not the pro flashlight has infinite energy.");
    public static ConfigEntry<bool> InfWalkie =
        UtilsMod.GearConfig.Bind("Walkie Talkie Settings", "InfWalkie", false,
        "Whether or not the walkie has infinite energy.");
    public static ConfigEntry<bool> InfPaint =
        UtilsMod.GearConfig.Bind("Spray Paint Settings", "InfPaint", false,
        "Whether or not the spray paint is infinite.");
    /// <summary>
    /// When false, the patch sets the shake meter to 1 after every LateUpdate.
    /// </summary>
    public static ConfigEntry<bool> RequireShaking =
        UtilsMod.GearConfig.Bind("Spray Paint Settings", "RequireShaking", true,
        "Whether or not the spray paint needs to be shook.");
    /// <summary>
    /// Written to sprayIntervalSpeed at each spray can's Start; MaxPaintDecals likewise goes to
    /// maxSprayPaintDecals.
    /// </summary>
    public static ConfigEntry<float> PaintSpeed =
        UtilsMod.GearConfig.Bind("Spray Paint Settings", "PaintSpeed", 0.2f,
        "Interval at which the paint decals apply.");
    public static ConfigEntry<int> MaxPaintDecals =
        UtilsMod.GearConfig.Bind("Spray Paint Settings", "MaxPaintDecals", 1000,
        "How many spray paint decals stay at once.");
    /// <summary>
    /// Clears requiresBattery on the item's properties at Start, as InfWalkie does for walkies.
    /// </summary>
    public static ConfigEntry<bool> InfBoombox =
        UtilsMod.GearConfig.Bind("Boombox Settings", "InfBoombox", false,
        "Whether or not the boombox has infinite energy.");
    /// <summary>
    /// When true, the first StartMusic after the boombox is pocketed is skipped.
    /// </summary>
    public static ConfigEntry<bool> PocketBoombox =
        UtilsMod.GearConfig.Bind("Boombox Settings", "PocketBoombox", false,
        "Whether or not the boombox continues to play when put away.");
    /// <summary>
    /// Default true; false makes dropping a boombox call its ItemActivate(false, true).
    /// </summary>
    public static ConfigEntry<bool> GroundBoombox =
        UtilsMod.GearConfig.Bind("Boombox Settings", "GroundBoombox", true,
        "Whether or not the boombox continues to play when thrown down.");
    /// <summary>
    /// Chosen when the door was locked before the key was used; otherwise ReusableLockKeys decides
    /// whether the key despawns.
    /// </summary>
    public static ConfigEntry<bool> ReusableUnlockKeys =
        UtilsMod.GearConfig.Bind("Key Settings", "ReusableUnlockKeys", false,
        "Whether or not the key is reusable for unlocking.");
    public static ConfigEntry<bool> ReusableLockKeys =
        UtilsMod.GearConfig.Bind("Key Settings", "ReusableLockKeys", false,
        "Whether or not the key is reusable for locking.");
    /// <summary>
    /// Gates both key patches; when off, the game's own key and unlock code runs.
    /// </summary>
    public static ConfigEntry<bool> KeysCanLockDoors =
        UtilsMod.GearConfig.Bind("Key Settings", "KeysCanLockDoors", false,
        "Whether or not the key can lock doors.");
}
