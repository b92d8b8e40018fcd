using BepInEx.Configuration;
using HarmonyLib;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace LethalUtilities
{
    /// <summary>
    /// Holds the mod's map configuration: per-moon entries keyed by MapLevel, global toggles and
    /// global scalars, all bound to UtilsMod.MapConfig.
    /// </summary>
    public class MapSettings
    {
        /// <summary>
        /// Binds a float under section "&lt;PrefixName&gt; Settings"; "$VAR" in the description
        /// becomes the key name, so "Vow Time" with "TimeToArrive" yields section "Vow Time
        /// Settings" and text "The Vow TimeToArrive.".
        /// </summary>
        private static ConfigEntry<float> NewFloatEntry (string PrefixName, string Variable, float DefaultValue, string Description)
        {
            ConfigEntry<float> Entry = UtilsMod.MapConfig.Bind(
                    PrefixName + " Settings",
                    Variable,
                    DefaultValue,
                    Description.Replace("$VAR", Variable)
                );

            // reset Offense entries that differ from their default on mod versions 1.2.0 to 1.2.2
            if ((PrefixName.Contains("Offense") && Entry.Value != DefaultValue) && ((UtilsMod.MODVERSION.Value == "1.2.0") || (UtilsMod.MODVERSION.Value == "1.2.1") || (UtilsMod.MODVERSION.Value == "1.2.2")))
            {
                // Only entries whose section contains "Offense" and whose value differs from the
                // default are reset, and only when the recorded mod version is 1.2.0, 1.2.1 or
                // 1.2.2; every other moon keeps its edits.
                Entry.Value = DefaultValue;
                // Saves right away so the reset value reaches the config file; each reset entry
                // triggers its own save.
                UtilsMod.MapConfig.Save();
            }

            // Bind returns the entry with the value read from the file, or the default when the
            // key is absent, so a reset happens every time this runs while the version check still
            // matches.
            return Entry;
        }
        /// <summary>
        /// Integer twin of NewFloatEntry with the same section naming, "$VAR" substitution and
        /// Offense reset rule.
        /// </summary>
        private static ConfigEntry<int> NewIntEntry (string PrefixName, string Variable, int DefaultValue, string Description)
        {
            ConfigEntry<int> Entry = UtilsMod.MapConfig.Bind(
                    PrefixName + " Settings",
                    Variable,
                    DefaultValue,
                    Description.Replace("$VAR", Variable)
                );

            // reset Offense entries that differ from their default on mod versions 1.2.0 to 1.2.2
            if ((PrefixName.Contains("Offense") && Entry.Value != DefaultValue) && ((UtilsMod.MODVERSION.Value == "1.2.0") || (UtilsMod.MODVERSION.Value == "1.2.1") || (UtilsMod.MODVERSION.Value == "1.2.2")))
            {
                // Same reset rule as the float version: an Offense section, a value unlike the
                // default, and a version from 1.2.0 to 1.2.2.
                Entry.Value = DefaultValue;
                // The file is written once per reset entry, so a moon with many changed Offense
                // values saves many times.
                UtilsMod.MapConfig.Save();
            }

            return Entry;
        }
        /// <summary>
        /// Binds a string with the same section naming but no version reset, so string entries are
        /// never reverted.
        /// </summary>
        private static ConfigEntry<string> NewStringEntry(string PrefixName, string Variable, string DefaultValue, string Description)
        {
            ConfigEntry<string> Entry = UtilsMod.MapConfig.Bind(
                    PrefixName + " Settings",
                    Variable,
                    DefaultValue,
                    Description.Replace("$VAR", Variable)
                );

            // Returns whatever Bind produced, either the stored value or the default.
            return Entry;
        }

        /// <summary>
        /// Builds every entry for one moon; parameters map to entries by position, so the long
        /// argument lists in Settings must follow this exact order: risk, times, ranges, scrap
        /// counts and values, powers, then the twenty spawn weights. MapDesc, PlanetName and
        /// RiskLevel are accepted here but no entry is created from them.
        /// </summary>
        private static Dictionary<string, ConfigEntryBase> AddMapSettings(string MapName, string MapDesc = "", string PlanetName = "", string RiskLevel = "B", float TimeToArrive = 1f, float OffsetFromGlobalTime = 0f, float FactorySizeMultiplier = 1f, float SpawnProbabilityRange = 1f, float DaytimeEnemiesProbabilityRange = 1f, int MinScrapAmount = 0, int MaxScrapAmount = 0, int MinTotalScrapValue = 80, int MaxTotalScrapValue = 700, int MaxEnemyPower = 10, int MaxOutsideEnemyPower = 10, int MaxDaytimeEnemyPower = 20, int Centipede = 0, int SandSpider = 0, int HoarderBug = 0, int Flowerman = 0, int Crawler = 0, int Blob = 0, int DressGirl = 0, int Puffer = 0, int Nutcracker = 0, int SpringMan = 0, int Jester = 0, int LassoMan = 0, int Mask = 0, int MouthDog = 0, int ForestGiant = 0, int SandWorm = 0, int BaboonHawk = 0, int RedLocustBees = 0, int Doublewing = 0, int DocileLocustBees = 0)
        {
            // Dictionary keys are the names callers look up; "MaxEnemyPower" is stored under the
            // config key "MaxInsideEnemyPower", so renaming either side breaks lookups or existing
            // files. Scrap, Map and Time scalars go through UtilsMod.NewFloatEntryWithOtherVar
            // with a fixed default of 1. TimeSpeedScalar, MinEnemiesToSpawn,
            // MinOutsideEnemiesToSpawn and HourTimeBetweenEnemySpawnBatches use fixed defaults
            // instead of parameters.
            return new Dictionary<string, ConfigEntryBase>
            {
                { "ScrapAmountScalar",UtilsMod.NewFloatEntryWithOtherVar(UtilsMod.MapConfig,MapName,"ScrapAmountScalar","Scrap",1,"The " + MapName + " multiplier of spawned scrap.") },
                { "ScrapValueScalar", UtilsMod.NewFloatEntryWithOtherVar(UtilsMod.MapConfig, MapName, "ScrapValueScalar", "Scrap", 1, "The " + MapName + " multiplier of scrap value.") },
                { "MapScalar", UtilsMod.NewFloatEntryWithOtherVar(UtilsMod.MapConfig, MapName, "MapScalar", "Map", 1f, "The " + MapName + " scalar of the inside.\nValues under 1 will be capped off at 1 before applying because it crashes the game.") },
                { "DayScalar", UtilsMod.NewFloatEntryWithOtherVar(UtilsMod.MapConfig, MapName, "DayScalar", "Time", 1f, "The " + MapName + " speed scalar of the day.\n(Ex: 0 starts at 6:00AM, 1 starts at 7:40AM, disregarding ship landing time.)") },
                { "TimeSpeedScalar", NewFloatEntry(MapName + " Time", "TimeSpeedScalar", 1f, "The " + MapName + " time scalar of the day.") },
                { "TimeToArrive", NewFloatEntry(MapName + " Time", "TimeToArrive", TimeToArrive,"The " + MapName + " $VAR.") },
                { "OffsetFromGlobalTime", NewFloatEntry(MapName + " Time", "OffsetFromGlobalTime", OffsetFromGlobalTime, "The " + MapName + " $VAR.") },
                { "SpawnProbabilityRange", NewFloatEntry(MapName + " Spawn", "SpawnProbabilityRange", SpawnProbabilityRange, "The " + MapName + " $VAR.") },
                { "DaytimeEnemiesProbabilityRange", NewFloatEntry(MapName + " Spawn", "DaytimeEnemiesProbabilityRange", DaytimeEnemiesProbabilityRange, "The " + MapName + " $VAR.") },
                { "MinScrapAmount", NewIntEntry(MapName + " Scrap", "MinScrapAmount", MinScrapAmount, "The " + MapName + " $VAR.") },
                { "MaxScrapAmount", NewIntEntry(MapName + " Scrap", "MaxScrapAmount", MaxScrapAmount, "The " + MapName + " $VAR.") },
                { "MinTotalScrapValue", NewIntEntry(MapName + " Scrap", "MinTotalScrapValue", MinTotalScrapValue, "The " + MapName + " $VAR.") },
                { "MaxTotalScrapValue", NewIntEntry(MapName + " Scrap", "MaxTotalScrapValue", MaxTotalScrapValue, "The " + MapName + " $VAR.") },
                { "MinEnemiesToSpawn", NewIntEntry(MapName + " Spawn", "MinEnemiesToSpawn", 0, "The " + MapName + " $VAR.") },
                { "MinOutsideEnemiesToSpawn", NewIntEntry(MapName + " Spawn", "MinOutsideEnemiesToSpawn", 0, "The " + MapName + " $VAR.") },
                { "HourTimeBetweenEnemySpawnBatches", NewIntEntry(MapName + " Spawn", "HourTimeBetweenEnemySpawnBatches", 2, "The " + MapName + " $VAR.") },
                { "MaxEnemyPower", NewIntEntry(MapName + " Spawn", "MaxInsideEnemyPower", MaxEnemyPower, "The " + MapName + " $VAR.") },
                { "MaxOutsideEnemyPower", NewIntEntry(MapName + " Spawn", "MaxOutsideEnemyPower", MaxOutsideEnemyPower, "The " + MapName + " $VAR.") },
                { "MaxDaytimeEnemyPower", NewIntEntry(MapName + " Spawn", "MaxDaytimeEnemyPower", MaxDaytimeEnemyPower, "The " + MapName + " $VAR.") },
                { "CentipedeSpawnWeight", NewIntEntry(MapName + " Spawn", "CentipedeSpawnWeight", Centipede, "The " + MapName + " $VAR.") },
                { "SandSpiderSpawnWeight", NewIntEntry(MapName + " Spawn", "SandSpiderSpawnWeight", SandSpider, "The " + MapName + " $VAR.") },
                { "HoarderBugSpawnWeight", NewIntEntry(MapName + " Spawn", "HoarderBugSpawnWeight", HoarderBug, "The " + MapName + " $VAR.") },
                { "FlowermanSpawnWeight", NewIntEntry(MapName + " Spawn", "FlowermanSpawnWeight", Flowerman, "The " + MapName + " $VAR.") },
                { "CrawlerSpawnWeight", NewIntEntry(MapName + " Spawn", "CrawlerSpawnWeight", Crawler, "The " + MapName + " $VAR.") },
                { "BlobSpawnWeight", NewIntEntry(MapName + " Spawn", "BlobSpawnWeight", Blob, "The " + MapName + " $VAR.") },
                { "DressGirlSpawnWeight", NewIntEntry(MapName + " Spawn", "DressGirlSpawnWeight", DressGirl, "The " + MapName + " $VAR.") },
                { "PufferSpawnWeight", NewIntEntry(MapName + " Spawn", "PufferSpawnWeight", Puffer, "The " + MapName + " $VAR.") },
                { "NutcrackerSpawnWeight", NewIntEntry(MapName + " Spawn", "NutcrackerSpawnWeight", Nutcracker, "The " + MapName + " $VAR.") },
                { "SpringManSpawnWeight", NewIntEntry(MapName + " Spawn", "SpringManSpawnWeight", SpringMan, "The " + MapName + " $VAR.") },
                { "JesterSpawnWeight", NewIntEntry(MapName + " Spawn", "JesterSpawnWeight", Jester, "The " + MapName + " $VAR.") },
                { "LassoManSpawnWeight", NewIntEntry(MapName + " Spawn", "LassoManSpawnWeight", LassoMan, "The " + MapName + " $VAR.") },
                { "MaskSpawnWeight", NewIntEntry(MapName + " Spawn", "MaskSpawnWeight", Mask, "The " + MapName + " $VAR.") },
                { "MouthDogSpawnWeight", NewIntEntry(MapName + " Spawn", "MouthDogSpawnWeight", MouthDog, "The " + MapName + " $VAR.") },
                { "ForestGiantSpawnWeight", NewIntEntry(MapName + " Spawn", "ForestGiantSpawnWeight", ForestGiant, "The " + MapName + " $VAR.") },
                { "SandWormSpawnWeight", NewIntEntry(MapName + " Spawn", "SandWormSpawnWeight", SandWorm, "The " + MapName + " $VAR.") },
                { "BaboonHawkSpawnWeight", NewIntEntry(MapName + " Spawn", "BaboonHawkSpawnWeight", BaboonHawk, "The " + MapName + " $VAR.") },
                { "RedLocustBeesSpawnWeight", NewIntEntry(MapName + " Spawn", "RedLocustBeesSpawnWeight", RedLocustBees, "The " + MapName + " $VAR.") },
                { "DoublewingSpawnWeight", NewIntEntry(MapName + " Spawn", "DoublewingSpawnWeight", Doublewing, "The " + MapName + " $VAR.") },
                { "DocileLocustBeesSpawnWeight", NewIntEntry(MapName + " Spawn", "DocileLocustBeesSpawnWeight", DocileLocustBees, "The " + MapName + " $VAR.") },
            };
        }

        // ---------
        // Map Toggle Settings
        // ---------

        public static ConfigEntry<bool> ConfigEnabled = UtilsMod.FixConfigEnabledEntryV1_2_0(UtilsMod.MapConfig, new ConfigDefinition("Active Settings", "MapConfigEnabled"), "Whether or not the MapConfig executes.");
        /// <summary>
        /// Each category switch defaults to false, so a moon's values in that category do nothing
        /// until it is turned on.
        /// </summary>
        public static ConfigEntry<bool> ScrapModifiersEnabled = UtilsMod.MapConfig.Bind("Active Settings", "ScrapModifiersEnabled", false, "Whether or not the scrap multipliers apply.");
        public static ConfigEntry<bool> MapModifiersEnabled = UtilsMod.MapConfig.Bind("Active Settings", "MapModifiersEnabled", false, "Whether or not the map multipliers apply.");
        public static ConfigEntry<bool> TimeModifiersEnabled = UtilsMod.MapConfig.Bind("Active Settings", "TimeModifiersEnabled", false, "Whether or not the time multipliers apply.");
        public static ConfigEntry<bool> SpawnModifiersEnabled = UtilsMod.MapConfig.Bind("Active Settings", "SpawnModifiersEnabled", false, "Whether or not the map spawn modifiers will apply.");

        // ---------
        // Global Setting Scalars
        // ---------
        public static ConfigEntry<float> ScrapAmountScalar = UtilsMod.MapConfig.Bind(
                    "Global Map Settings",
                    "ScrapAmountScalar",
                    1f,
                    "The overall multiplier of spawned scrap.\n(Multiplies on top of individual scalars.)"
                );
        /// <summary>
        /// Global scalars live in "Global Map Settings" and, per their descriptions, multiply with
        /// each moon's own scalar; for example a global 2 and a moon 1.5 give 3.
        /// </summary>
        public static ConfigEntry<float> ScrapValueScalar = UtilsMod.MapConfig.Bind(
                    "Global Map Settings",
                    "ScrapValueScalar",
                    1f,
                    "The overall multiplier of scrap value.\n(Multiplies on top of individual scalars.)"
                );
        /// <summary>
        /// The description says results under 1 are raised to 1 before use, so a global 0.5 with a
        /// moon 1 still applies as 1.
        /// </summary>
        public static ConfigEntry<float> MapScalar = UtilsMod.MapConfig.Bind(
                    "Global Map Settings",
                    "MapScalar",
                    1f,
                    "The overall map scale.\nValues under 1 will be capped off at 1 before applying because it crashes the game.\n(Multiplies on top of individual scalars.)"
                );
        /// <summary>
        /// Going by the description, 0 starts the day at 6:00AM and 1 at 7:40AM, not counting
        /// landing time.
        /// </summary>
        public static ConfigEntry<float> DayScalar = UtilsMod.MapConfig.Bind(
                    "Global Map Settings",
                    "DayScalar",
                    1f,
                    "The overall map day speed multiplier.\n(Ex: 0 starts at 6:00AM, 1 starts at 7:40AM, disregarding ship landing time.)\n(Multiplies on top of individual scalars.)"
                );
        /// <summary>
        /// Controls how fast time runs, separate from DayScalar, which according to its description
        /// moves the start time.
        /// </summary>
        public static ConfigEntry<float> TimeSpeedScalar = UtilsMod.MapConfig.Bind(
                    "Global Map Settings",
                    "TimeSpeedScalar",
                    1f,
                    "The overall time speed multiplier.\n(Multiplies on top of individual scalars.)"
                );

        // default variables
        public static Dictionary<MapLevel, Dictionary<string, ConfigEntryBase>> Settings = new Dictionary<MapLevel, Dictionary<string, ConfigEntryBase>>
        {
            {
                MapLevel.Level1Experimentation,
                AddMapSettings("Experimentation","POPULATION: Abandoned\r\nCONDITIONS: Arid. Thick haze, worsened by industrial artifacts.\r\nFAUNA: Dominated by a few species.","41 Experimentation" ,"B",1,0,1,4,5,8,12,80,450,4,8,5,51,58,28,13,16,31,1,28,1,0,0,0,0,75,0,56,0,22,74,52)
            },
            {
                MapLevel.Level2Assurance,
                AddMapSettings("Assurance","POPULATION: Abandoned\r\nCONDITIONS: Jagged and weathered terrain. \r\nFAUNA: Ecosystem supports territorial behaviour.","220 Assurance","D",1,0,1,3,10,13,17,100,250,6,8,7,93,69,78,14,24,28,1,14,1,0,0,0,0,78,1,95,20,58,100,43)
            },
            {
                MapLevel.Level3Vow,
                AddMapSettings("Vow", "POPULATION: Abandoned\r\nCONDITIONS: Humid. Rough terrain. Teeming with plant-life.\r\nFAUNA: A competitive ecosystem supports aggressive lifeforms.","56 Vow","C",2.5f,0,1.15f,3,7,10,13,300,700,7,6,17,61,40,63,80,9,28,0,19,0,6,0,0,0,4,100,18,0,61,100,67)
            },
            {
                MapLevel.Level7Offense,
                AddMapSettings("Offense", "POPULATION: Abandoned\r\nCONDITIONS: Jagged and weathered terrain. \r\nFAUNA: A competitive ecosystem supports aggressive lifeforms.", "21 Offense", "B",2,0,1.25f,4,10,14,18,100,250,12,8,20,27,44,16,3,55,32,0,7,2,25,0,0,0,100,9,37,60,58,100,43)
            },
            {
                MapLevel.Level4March,
                AddMapSettings("March","POPULATION: Abandoned\r\nCONDITIONS: Expansive. Constant rain.\r\nFAUNA: Diverse","61 March","B",2.75f,0,2,4,7,13,17,300,700,14,12,20,38,64,36,56,74,15,0,9,3,10,1,0,0,38,64,16,72,72,83,49)
            },
            {
                MapLevel.Level5Rend,
                AddMapSettings("Rend","POPULATION: None\r\nCONDITIONS: Frozen, rocky. Its planet orbits a white dwarf star.\r\nFAUNA: Unlikely for complex life to exist", "85 Rend","A",2.7f,0,1.2f,3,10,18,26,300,700,10,6,20,31,43,0,51,0,6,20,7,100,70,69,0,25,74,60,18,0,0,0,0)
            },
            {
                MapLevel.Level6Dine,
                AddMapSettings("Dine","POPULATION: None\r\nCONDITIONS: Frozen, rocky. Its planet orbits a white dwarf star.\r\nFAUNA: Unlikely for complex life to exist", "7 Dine","S",2.7f,0,1.3f,4,10,20,28,300,700,15,6,20,52,64,48,25,48,39,18,16,60,53,66,0,0,79,28,57,0,0,0,0)
            },
            {
                MapLevel.Level8Titan,
                AddMapSettings("Titan","POPULATION: None\r\nCONDITIONS: Frozen, rocky. This moon was mined for resources. It's easy to get lost here.\r\nFAUNA: Dangerous entities have been rumored to take residence in the vast network of tunnels.", "8 Titan","S+",6f,0,2.35f,2,10,23,38,300,700,18,7,20,54,59,38,62,54,20,28,16,32,59,71,0,32,80,32,4,0,0,0,0)}
        };
    }
}
