/*
 * Binds the Company config entries that CompanyPatch reads; BellCooldown and GrabObjectsWaitTime
 * are limited to 0 to 30 through AcceptableValueRange.
 */
using BepInEx.Configuration;
using BepInEx.Logging;

namespace LethalUtilities;

internal class CompanySettings
{
    public static ConfigEntry<bool> ConfigEnabled =
        UtilsMod.CompanyConfig.Bind("Active Settings", "ConfigEnabled", false,
        "Whether or not the CompanyConfig executes.");
    /// <summary>
    /// Hostile leaves Attack and Update untouched; OnlyVerbal and NonHostile change them in
    /// CompanyPatch.
    /// </summary>
    public static ConfigEntry<MonsterAggression> SetMonsterAggression =
        UtilsMod.CompanyConfig.Bind("Company Settings", "SetMonsterAggression", MonsterAggression.Hostile,
        "Whether or not the monster will attack you.");
    public static ConfigEntry<bool> AlwaysFullBuyingRate =
        UtilsMod.CompanyConfig.Bind("Company Settings", "AlwaysFullBuyingRate", false,
        "Whether or not the Company is buying at full rate at all times.");
    /// <summary>
    /// The default 1 here and 10 below are the values at which CompanyPatch keeps the game's own
    /// timing.
    /// </summary>
    public static ConfigEntry<float> BellCooldown =
        UtilsMod.CompanyConfig.Bind("Company Settings", "BellCooldown", 1f,
        new ConfigDescription("How long the cooldown is for ringing the bell. (You should make it 0 and spam until you die, yes yes.)", new AcceptableValueRange<float>(0f, 30f)));
    public static ConfigEntry<float> GrabObjectsWaitTime =
        UtilsMod.CompanyConfig.Bind("Company Settings", "GrabObjectsWaitTime", 10f,
        new ConfigDescription("How long until the Company takes your stuff.", new AcceptableValueRange<float>(0f, 30f)));
}
