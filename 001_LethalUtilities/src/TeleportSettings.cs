/*
 * Binds the teleporter config entries from UtilsMod.TeleportConfig: one item-handling option and
 * one cooldown for each of the normal and inverse teleporter.
 */
using BepInEx.Configuration;
using BepInEx.Logging;

namespace LethalUtilities;

internal class TeleportSettings
{
    public static ConfigEntry<bool> ConfigEnabled =
        UtilsMod.TeleportConfig.Bind("Active Settings", "ConfigEnabled", false,
        "Whether or not the TeleportConfig executes.");
    /// <summary>
    /// Drop by default, as is ItemsOnInverseTP.
    /// </summary>
    public static ConfigEntry<ItemsOnTPOptions> ItemsOnTP =
        UtilsMod.TeleportConfig.Bind("TP Settings", "ItemsOnTP", ItemsOnTPOptions.Drop,
        "Whether or not you keep your items upon teleportation.");
    /// <summary>
    /// Whole-number cooldowns, defaulting to 10 here and 210 for the inverse teleporter.
    /// </summary>
    public static ConfigEntry<int> CooldownTP =
        UtilsMod.TeleportConfig.Bind("TP Settings", "CooldownTP", 10,
        "How long until you can use the teleporter.");
    public static ConfigEntry<ItemsOnTPOptions> ItemsOnInverseTP =
        UtilsMod.TeleportConfig.Bind("TP Settings", "ItemsOnInverseTP", ItemsOnTPOptions.Drop,
        "Whether or not you keep your items upon inverse teleportation.");
    public static ConfigEntry<int> CooldownInverseTP =
        UtilsMod.TeleportConfig.Bind("TP Settings", "CooldownInverseTP", 210, "How long until you can use the inverse teleporter.");
}
