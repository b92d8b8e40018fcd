/*
 * Binds the HUD config entries that HUDPatch reads; the three ViewClock flags pick where the clock
 * shows, and TimeDisplay picks its format.
 */
using BepInEx.Configuration;
using BepInEx.Logging;

namespace LethalUtilities;

internal class HUDSettings
{
    public static ConfigEntry<bool> ConfigEnabled =
        UtilsMod.HUDConfig.Bind("Active Settings", "ConfigEnabled", false,
        "Whether or not the HUDConfig executes.");
    public static ConfigEntry<bool> ViewClockInShip =
        UtilsMod.HUDConfig.Bind("Clock Settings", "ViewClockInShip", false,
        "Whether or not people can view the clock inside the ship.");
    /// <summary>
    /// With the three flags at these defaults, HUDPatch leaves clock visibility to the game.
    /// </summary>
    public static ConfigEntry<bool> ViewClockOutside =
        UtilsMod.HUDConfig.Bind("Clock Settings", "ViewClockOutside", true,
        "Whether or not people can view the clock outside. (You should make it false and suffer.)");
    public static ConfigEntry<bool> ViewClockInBuilding =
        UtilsMod.HUDConfig.Bind("Clock Settings", "ViewClockInBuilding", false,
        "Whether or not people can view the clock inside the building.");
    /// <summary>
    /// Any value other than Display12Hour replaces the game's text, and only Display24Hour keeps
    /// the colon.
    /// </summary>
    public static ConfigEntry<ClockType> TimeDisplay =
        UtilsMod.HUDConfig.Bind("Clock Settings", "TimeDisplay", ClockType.Display12Hour,
        "How the clock displays time.");
}
