/*
 * Binds the character config entries that CharacterPatch reads. Each is created when the class's
 * static fields initialize, so UtilsMod.CharacterConfig must already exist by then.
 */
using BepInEx.Configuration;
using BepInEx.Logging;

namespace LethalUtilities;

internal class CharacterSettings
{
    public static ConfigEntry<bool> ConfigEnabled =
        UtilsMod.CharacterConfig.Bind("Active Settings", "ConfigEnabled", false,
        "Whether or not the CharacterConfig executes.");
    public static ConfigEntry<bool> InfStamina =
        UtilsMod.CharacterConfig.Bind("Character Settings", "InfStamina", false,
        "Whether or not the player has infinite stamina.");
    public static ConfigEntry<bool> FallDamage =
        UtilsMod.CharacterConfig.Bind("Character Settings", "FallDamage", true,
        "Whether or not the player takes fall damage.");
    /// <summary>
    /// Gates SprintTime, WalkSpeed, SprintMultiplier, ClimbSpeed and the fast-climb entries;
    /// InfStamina and FallDamage apply regardless.
    /// </summary>
    public static ConfigEntry<bool> ApplyMovementModifiers =
        UtilsMod.CharacterConfig.Bind("Movement Settings", "ApplyMovementModifiers", false,
        "Whether or not the Movement Settings apply.");
    /// <summary>
    /// The defaults 4.6 here and 2.25 for SprintMultiplier are the pair for which the patch leaves
    /// movementSpeed alone.
    /// </summary>
    public static ConfigEntry<float> WalkSpeed =
        UtilsMod.CharacterConfig.Bind("Movement Settings", "WalkSpeed", 4.6f,
        "Walking speed.");
    public static ConfigEntry<float> SprintTime =
        UtilsMod.CharacterConfig.Bind("Movement Settings", "SprintTime", 10f,
        "Sprint time.");
    public static ConfigEntry<float> SprintMultiplier =
        UtilsMod.CharacterConfig.Bind("Movement Settings", "SprintMultiplier", 2.25f,
        "Sprint walking speed multiplier.");
    /// <summary>
    /// The patch writes climbSpeed only when the result, after FastClimbMultiplier while sprinting,
    /// is not 4.
    /// </summary>
    public static ConfigEntry<float> ClimbSpeed =
        UtilsMod.CharacterConfig.Bind("Movement Settings", "ClimbSpeed", 4f,
        "Ladder climb speed.");
    /// <summary>
    /// Larger values slow ladder-sprint stamina drain in proportion to SprintTime.
    /// </summary>
    public static ConfigEntry<float> FastClimbTime =
        UtilsMod.CharacterConfig.Bind("Movement Settings", "FastClimbTime", 10f,
        "Fast climbing time.");
    public static ConfigEntry<float> FastClimbMultiplier =
        UtilsMod.CharacterConfig.Bind("Movement Settings", "FastClimbMultiplier", 1f,
        "Fast climbing speed multiplier.");
}
