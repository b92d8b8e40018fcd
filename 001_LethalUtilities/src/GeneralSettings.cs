/*
 * Binds the general config entries; SaveItemCount is written to maxShipItemCapacity unless it is
 * 45, its default.
 */
using BepInEx.Configuration;
using BepInEx.Logging;

namespace LethalUtilities;

public class GeneralSettings {
    public static ConfigEntry<bool> ConfigEnabled =
        UtilsMod.GeneralConfig.Bind("Active Settings", "ConfigEnabled", false,
        "Whether or not the GeneralConfig executes.");
    public static ConfigEntry<int> SaveItemCount =
        UtilsMod.GeneralConfig.Bind("General Settings", "SaveItemCount", 45,
        "The amount of items that save.");
}
