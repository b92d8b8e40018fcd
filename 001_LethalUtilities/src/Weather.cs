/*
 * Builds, for each of seven weather types, a dictionary of BepInEx config entries keyed by setting
 * name, created when WeatherSettings is first initialized. Each dictionary holds four scalar
 * entries carried over from an older key layout, a time speed entry, and a multiplier and an added
 * spawn weight for each of 20 enemy names. Spawn's rarity step reads the <name>MapSpawnMultiplier
 * and <name>AddSpawnWeight entries through Settings, gated by SpawnModifiersEnabled. The three
 * helpers differ only in how they name sections and in whether an older key is migrated.
 */
using BepInEx.Configuration;

using LethalUtilities;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace LethalUtilities;

public class WeatherSettings
{

    /// <summary>
    /// Binds a float under its new section and key and carries over any value stored under the
    /// older layout. For example, with Rainy, MapScalar and AddPrefixToNew Map, the old entry is
    /// section Rainy Weather Settings with key RainyMapScalar, and the new one is section Rainy Map
    /// Settings with key MapScalar. For Normal the old key starts with DefaultWeather instead, as
    /// in DefaultWeatherMapScalar.
    /// </summary>
    private static ConfigEntry<float> NewFloatEntryWithMapVar(string PrefixName, string Variable, string AddPrefixToNew, float DefaultValue, string Description)
    {
        ConfigDefinition DefinitionOfOldValue = new ConfigDefinition(PrefixName + " Weather Settings", (PrefixName == "Normal" ? "DefaultWeather" : PrefixName) + Variable);
        // Binding the old definition picks up any value still saved under it in the file, and
        // otherwise yields DefaultValue.
        ConfigEntry<float> OldValueStorer = UtilsMod.WeatherConfig.Bind<float>(DefinitionOfOldValue, DefaultValue);

        // None of the four descriptions passed to this helper contain $VAR, so the Replace leaves
        // them unchanged.
        ConfigEntry<float> Output = UtilsMod.WeatherConfig.Bind<float>(PrefixName + " " + AddPrefixToNew + " Settings", Variable, DefaultValue, Description.Replace("$VAR", Variable));

        // The old value is copied only when it differs from the default and the new entry still
        // holds the default, so a value already set under the new key is never overwritten. The
        // comparison uses exact float equality.
        if(OldValueStorer.Value != DefaultValue && Output.Value == DefaultValue)
        {
            Output.Value = OldValueStorer.Value;
        }
        // Unbinding the old definition and saving means later saves write only the new key. This
        // runs once per migrated entry, so building Settings saves the file 28 times (4 entries
        // for each of 7 weathers).
        UtilsMod.WeatherConfig.Remove(DefinitionOfOldValue);
        UtilsMod.WeatherConfig.Save();
        // The returned entry's value already includes any value carried over from the old key.
        return Output;
    }
    /// <summary>
    /// The section is PrefixName plus " Settings", so PrefixName "Rainy Spawn" gives "Rainy Spawn
    /// Settings". Each $VAR in the description becomes the key, so "The Rainy $VAR." reads "The
    /// Rainy CentipedeAddSpawnWeight."
    /// </summary>
    private static ConfigEntry<int> NewIntEntry(string PrefixName, string Variable, int DefaultValue, string Description)
    {
        return UtilsMod.WeatherConfig.Bind<int>(PrefixName + " Settings", Variable ?? "", DefaultValue, Description.Replace("$VAR", Variable));
    }
    /// <summary>
    /// Uses the same section and description rules as NewIntEntry but for floats. Neither helper
    /// reads or removes an older key.
    /// </summary>
    private static ConfigEntry<float> NewFloatEntry(string PrefixName, string Variable, float DefaultValue, string Description)
    {
        return UtilsMod.WeatherConfig.Bind<float>(PrefixName + " Settings", Variable ?? "", DefaultValue, Description.Replace("$VAR", Variable));
    }
    /// <summary>
    /// Builds one weather's dictionary, with each dictionary key equal to the config key it holds.
    /// The spawn keys must equal enemyType.name plus MapSpawnMultiplier or AddSpawnWeight, and
    /// their types must match Spawn's casts: float for multipliers and int for added weights.
    /// </summary>
    private static Dictionary<string, ConfigEntryBase> AddMapSettings(string WeatherType)
    {
        Dictionary<string, ConfigEntryBase> output = new Dictionary<string, ConfigEntryBase> { };
        // The four entries from here through DayScalar use the migration helper, and
        // AddPrefixToNew places them in the Scrap, Map and Time sections.
        output["ScrapAmountScalar"] = NewFloatEntryWithMapVar(WeatherType, "ScrapAmountScalar", "Scrap", 1.0f, "The " + WeatherType + " multiplier of spawned scrap.");
        output["ScrapValueScalar"] = NewFloatEntryWithMapVar(WeatherType, "ScrapValueScalar", "Scrap", 1.0f, "The " + WeatherType + " multiplier of scrap value.");
        output["MapScalar"] = NewFloatEntryWithMapVar(WeatherType, "MapScalar", "Map", 1.0f, "The " + WeatherType + " scalar of the inside.\nValues under 1 will be capped off at 1 before applying because it crashes the game.");
        output["DayScalar"] = NewFloatEntryWithMapVar(WeatherType, "DayScalar", "Time", 1.0f, "The " + WeatherType + " speed scalar of the day.\n(Ex: 0 starts at 6:00AM, 1 starts at 7:40AM, disregarding ship landing time.)");
        // TimeSpeedScalar has no older key, so it uses the plain helper. Its section comes out as
        // "<weather> Time Settings", the same section DayScalar moves into.
        output["TimeSpeedScalar"] = NewFloatEntry(WeatherType + " Time", "TimeSpeedScalar", 1.0f, "The " + WeatherType + " time scalar of the day.");
        // Each enemy gets a multiplier defaulting to 1.0 and an added weight defaulting to 0. With
        // both defaults, Spawn's weather step leaves a map weight w unchanged, because (int)(w *
        // 1.0) + 0 = w.
        output["CentipedeMapSpawnMultiplier"] = NewFloatEntry(WeatherType + " Spawn", "CentipedeMapSpawnMultiplier", 1.0f, "The " + WeatherType + " $VAR.\n(Multiplier of the map spawn weight during " + WeatherType + " weather.");
        // Both the multiplier and added-weight descriptions use $VAR, so each description opens
        // with the weather name and the entry's own key.
        output["CentipedeAddSpawnWeight"] = NewIntEntry(WeatherType + " Spawn", "CentipedeAddSpawnWeight", 0, "The " + WeatherType + " $VAR.\n(Additional spawn weight (aka chance, somewhat) added to the enemy during " + WeatherType + " weather.)");
        output["SandSpiderMapSpawnMultiplier"] = NewFloatEntry(WeatherType + " Spawn", "SandSpiderMapSpawnMultiplier", 1.0f, "The " + WeatherType + " $VAR.\n(Multiplier of the map spawn weight during " + WeatherType + " weather.");
        output["SandSpiderAddSpawnWeight"] = NewIntEntry(WeatherType + " Spawn", "SandSpiderAddSpawnWeight", 0, "The " + WeatherType + " $VAR.\n(Additional spawn weight (aka chance, somewhat) added to the enemy during " + WeatherType + " weather.)");
        output["HoarderBugMapSpawnMultiplier"] = NewFloatEntry(WeatherType + " Spawn", "HoarderBugMapSpawnMultiplier", 1.0f, "The " + WeatherType + " $VAR.\n(Multiplier of the map spawn weight during " + WeatherType + " weather.");
        output["HoarderBugAddSpawnWeight"] = NewIntEntry(WeatherType + " Spawn", "HoarderBugAddSpawnWeight", 0, "The " + WeatherType + " $VAR.\n(Additional spawn weight (aka chance, somewhat) added to the enemy during " + WeatherType + " weather.)");
        output["FlowermanMapSpawnMultiplier"] = NewFloatEntry(WeatherType + " Spawn", "FlowermanMapSpawnMultiplier", 1.0f, "The " + WeatherType + " $VAR.\n(Multiplier of the map spawn weight during " + WeatherType + " weather.");
        output["FlowermanAddSpawnWeight"] = NewIntEntry(WeatherType + " Spawn", "FlowermanAddSpawnWeight", 0, "The " + WeatherType + " $VAR.\n(Additional spawn weight (aka chance, somewhat) added to the enemy during " + WeatherType + " weather.)");
        output["CrawlerMapSpawnMultiplier"] = NewFloatEntry(WeatherType + " Spawn", "CrawlerMapSpawnMultiplier", 1.0f, "The " + WeatherType + " $VAR.\n(Multiplier of the map spawn weight during " + WeatherType + " weather.");
        output["CrawlerAddSpawnWeight"] = NewIntEntry(WeatherType + " Spawn", "CrawlerAddSpawnWeight", 0, "The " + WeatherType + " $VAR.\n(Additional spawn weight (aka chance, somewhat) added to the enemy during " + WeatherType + " weather.)");
        output["BlobMapSpawnMultiplier"] = NewFloatEntry(WeatherType + " Spawn", "BlobMapSpawnMultiplier", 1.0f, "The " + WeatherType + " $VAR.\n(Multiplier of the map spawn weight during " + WeatherType + " weather.");
        output["BlobAddSpawnWeight"] = NewIntEntry(WeatherType + " Spawn", "BlobAddSpawnWeight", 0, "The " + WeatherType + " $VAR.\n(Additional spawn weight (aka chance, somewhat) added to the enemy during " + WeatherType + " weather.)");
        output["DressGirlMapSpawnMultiplier"] = NewFloatEntry(WeatherType + " Spawn", "DressGirlMapSpawnMultiplier", 1.0f, "The " + WeatherType + " $VAR.\n(Multiplier of the map spawn weight during " + WeatherType + " weather.");
        output["DressGirlAddSpawnWeight"] = NewIntEntry(WeatherType + " Spawn", "DressGirlAddSpawnWeight", 0, "The " + WeatherType + " $VAR.\n(Additional spawn weight (aka chance, somewhat) added to the enemy during " + WeatherType + " weather.)");
        output["PufferMapSpawnMultiplier"] = NewFloatEntry(WeatherType + " Spawn", "PufferMapSpawnMultiplier", 1.0f, "The " + WeatherType + " $VAR.\n(Multiplier of the map spawn weight during " + WeatherType + " weather.");
        output["PufferAddSpawnWeight"] = NewIntEntry(WeatherType + " Spawn", "PufferAddSpawnWeight", 0, "The " + WeatherType + " $VAR.\n(Additional spawn weight (aka chance, somewhat) added to the enemy during " + WeatherType + " weather.)");
        output["NutcrackerMapSpawnMultiplier"] = NewFloatEntry(WeatherType + " Spawn", "NutcrackerMapSpawnMultiplier", 1.0f, "The " + WeatherType + " $VAR.\n(Multiplier of the map spawn weight during " + WeatherType + " weather.");
        output["NutcrackerAddSpawnWeight"] = NewIntEntry(WeatherType + " Spawn", "NutcrackerAddSpawnWeight", 0, "The " + WeatherType + " $VAR.\n(Additional spawn weight (aka chance, somewhat) added to the enemy during " + WeatherType + " weather.)");
        output["SpringManMapSpawnMultiplier"] = NewFloatEntry(WeatherType + " Spawn", "SpringManMapSpawnMultiplier", 1.0f, "The " + WeatherType + " $VAR.\n(Multiplier of the map spawn weight during " + WeatherType + " weather.");
        output["SpringManAddSpawnWeight"] = NewIntEntry(WeatherType + " Spawn", "SpringManAddSpawnWeight", 0, "The " + WeatherType + " $VAR.\n(Additional spawn weight (aka chance, somewhat) added to the enemy during " + WeatherType + " weather.)");
        output["JesterMapSpawnMultiplier"] = NewFloatEntry(WeatherType + " Spawn", "JesterMapSpawnMultiplier", 1.0f, "The " + WeatherType + " $VAR.\n(Multiplier of the map spawn weight during " + WeatherType + " weather.");
        output["JesterAddSpawnWeight"] = NewIntEntry(WeatherType + " Spawn", "JesterAddSpawnWeight", 0, "The " + WeatherType + " $VAR.\n(Additional spawn weight (aka chance, somewhat) added to the enemy during " + WeatherType + " weather.)");
        output["LassoManMapSpawnMultiplier"] = NewFloatEntry(WeatherType + " Spawn", "LassoManMapSpawnMultiplier", 1.0f, "The " + WeatherType + " $VAR.\n(Multiplier of the map spawn weight during " + WeatherType + " weather.");
        output["LassoManAddSpawnWeight"] = NewIntEntry(WeatherType + " Spawn", "LassoManAddSpawnWeight", 0, "The " + WeatherType + " $VAR.\n(Additional spawn weight (aka chance, somewhat) added to the enemy during " + WeatherType + " weather.)");
        output["MaskMapSpawnMultiplier"] = NewFloatEntry(WeatherType + " Spawn", "MaskMapSpawnMultiplier", 1.0f, "The " + WeatherType + " $VAR.\n(Multiplier of the map spawn weight during " + WeatherType + " weather.");
        output["MaskAddSpawnWeight"] = NewIntEntry(WeatherType + " Spawn", "MaskAddSpawnWeight", 0, "The " + WeatherType + " $VAR.\n(Additional spawn weight (aka chance, somewhat) added to the enemy during " + WeatherType + " weather.)");
        output["MouthDogMapSpawnMultiplier"] = NewFloatEntry(WeatherType + " Spawn", "MouthDogMapSpawnMultiplier", 1.0f, "The " + WeatherType + " $VAR.\n(Multiplier of the map spawn weight during " + WeatherType + " weather.");
        output["MouthDogAddSpawnWeight"] = NewIntEntry(WeatherType + " Spawn", "MouthDogAddSpawnWeight", 0, "The " + WeatherType + " $VAR.\n(Additional spawn weight (aka chance, somewhat) added to the enemy during " + WeatherType + " weather.)");
        output["ForestGiantMapSpawnMultiplier"] = NewFloatEntry(WeatherType + " Spawn", "ForestGiantMapSpawnMultiplier", 1.0f, "The " + WeatherType + " $VAR.\n(Multiplier of the map spawn weight during " + WeatherType + " weather.");
        output["ForestGiantAddSpawnWeight"] = NewIntEntry(WeatherType + " Spawn", "ForestGiantAddSpawnWeight", 0, "The " + WeatherType + " $VAR.\n(Additional spawn weight (aka chance, somewhat) added to the enemy during " + WeatherType + " weather.)");
        output["SandWormMapSpawnMultiplier"] = NewFloatEntry(WeatherType + " Spawn", "SandWormMapSpawnMultiplier", 1.0f, "The " + WeatherType + " $VAR.\n(Multiplier of the map spawn weight during " + WeatherType + " weather.");
        output["SandWormAddSpawnWeight"] = NewIntEntry(WeatherType + " Spawn", "SandWormAddSpawnWeight", 0, "The " + WeatherType + " $VAR.\n(Additional spawn weight (aka chance, somewhat) added to the enemy during " + WeatherType + " weather.)");
        output["BaboonHawkMapSpawnMultiplier"] = NewFloatEntry(WeatherType + " Spawn", "BaboonHawkMapSpawnMultiplier", 1.0f, "The " + WeatherType + " $VAR.\n(Multiplier of the map spawn weight during " + WeatherType + " weather.");
        output["BaboonHawkAddSpawnWeight"] = NewIntEntry(WeatherType + " Spawn", "BaboonHawkAddSpawnWeight", 0, "The " + WeatherType + " $VAR.\n(Additional spawn weight (aka chance, somewhat) added to the enemy during " + WeatherType + " weather.)");
        output["RedLocustBeesMapSpawnMultiplier"] = NewFloatEntry(WeatherType + " Spawn", "RedLocustBeesMapSpawnMultiplier", 1.0f, "The " + WeatherType + " $VAR.\n(Multiplier of the map spawn weight during " + WeatherType + " weather.");
        output["RedLocustBeesAddSpawnWeight"] = NewIntEntry(WeatherType + " Spawn", "RedLocustBeesAddSpawnWeight", 0, "The " + WeatherType + " $VAR.\n(Additional spawn weight (aka chance, somewhat) added to the enemy during " + WeatherType + " weather.)");
        output["DoublewingMapSpawnMultiplier"] = NewFloatEntry(WeatherType + " Spawn", "DoublewingMapSpawnMultiplier", 1.0f, "The " + WeatherType + " $VAR.\n(Multiplier of the map spawn weight during " + WeatherType + " weather.");
        output["DoublewingAddSpawnWeight"] = NewIntEntry(WeatherType + " Spawn", "DoublewingAddSpawnWeight", 0, "The " + WeatherType + " $VAR.\n(Additional spawn weight (aka chance, somewhat) added to the enemy during " + WeatherType + " weather.)");
        output["DocileLocustBeesMapSpawnMultiplier"] = NewFloatEntry(WeatherType + " Spawn", "DocileLocustBeesMapSpawnMultiplier", 1.0f, "The " + WeatherType + " $VAR.\n(Multiplier of the map spawn weight during " + WeatherType + " weather.");
        output["DocileLocustBeesAddSpawnWeight"] = NewIntEntry(WeatherType + " Spawn", "DocileLocustBeesAddSpawnWeight", 0, "The " + WeatherType + " $VAR.\n(Additional spawn weight (aka chance, somewhat) added to the enemy during " + WeatherType + " weather.)");
        // Each dictionary holds 45 entries: four migrated scalars, one time scalar, and 40 spawn
        // entries for 20 enemy names.
        return output;
    }
    public static ConfigEntry<bool> ConfigEnabled = UtilsMod.FixConfigEnabledEntryV1_2_0(UtilsMod.WeatherConfig, new ConfigDefinition("Active Settings", "WeatherConfigEnabled"), "Whether or not the WeatherConfig executes.");
    /// <summary>
    /// Static field initializers run in textual order, so these flags and ConfigEnabled are bound
    /// before Settings builds the per-weather entries.
    /// </summary>
    public static ConfigEntry<bool> ScrapModifiersEnabled = UtilsMod.WeatherConfig.Bind<bool>("Active Settings", "ScrapModifiersEnabled", false, "Whether or not the scrap multipliers apply.");
    public static ConfigEntry<bool> MapModifiersEnabled = UtilsMod.WeatherConfig.Bind<bool>("Active Settings", "MapModifiersEnabled", false, "Whether or not the map multipliers apply. (Why not? Make Eclipsed have giant maps if you want.)");
    public static ConfigEntry<bool> TimeModifiersEnabled = UtilsMod.WeatherConfig.Bind<bool>("Active Settings", "TimeModifiersEnabled", false, "Whether or not the time multipliers apply.");
    /// <summary>
    /// When false, Spawn's rarity step skips all weather settings and leaves each map-derived
    /// weight as it is.
    /// </summary>
    public static ConfigEntry<bool> SpawnModifiersEnabled = UtilsMod.WeatherConfig.Bind<bool>("Active Settings", "SpawnModifiersEnabled", false, "Whether or not the weather spawn modifiers will apply. (Will set default values beforehand for compatibility/stability reasons.)");

    /// <summary>
    /// Seven weather types are covered. None is stored under the prefix Normal, DustClouds under
    /// Dusty, and the rest under their enum names. Any weather type missing here is skipped by
    /// Spawn's ContainsKey check.
    /// </summary>
    public static Dictionary<LevelWeatherType, Dictionary<string, ConfigEntryBase>> Settings = new Dictionary<LevelWeatherType, Dictionary<string, ConfigEntryBase>>
    {
        [LevelWeatherType.None] = AddMapSettings("Normal"),
        [LevelWeatherType.DustClouds] = AddMapSettings("Dusty"),
        [LevelWeatherType.Rainy] = AddMapSettings(nameof(LevelWeatherType.Rainy)),
        [LevelWeatherType.Stormy] = AddMapSettings(nameof(LevelWeatherType.Stormy)),
        [LevelWeatherType.Foggy] = AddMapSettings(nameof(LevelWeatherType.Foggy)),
        [LevelWeatherType.Flooded] = AddMapSettings(nameof(LevelWeatherType.Flooded)),
        [LevelWeatherType.Eclipsed] = AddMapSettings(nameof(LevelWeatherType.Eclipsed)),
    };

}
internal class WeatherPatch
{
}
