/*
 * Reworks a level's enemy spawning as it loads. A high-priority prefix on
 * RoundManager.LoadNewLevel first copies map-specific values from MapSettings onto RoundManager
 * and the level. It then adds, at weight 0, any enemy types from every level's inside, outside and
 * daytime lists that the loading level lacks. Finally it sets each weight from the map settings
 * and scales it by the current weather's settings. A postfix logs the same ten values after the
 * original has run, so the two log lines can be compared.
 */
using BepInEx.Configuration;
using GameNetcodeStuff;
using HarmonyLib;
using LethalUtilities;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace LethalUtilities;
public class SpawnSettings
{
}
internal class SpawnPatch
{
    /// <summary>
    /// Runs after LoadNewLevel and logs the same values in the same order as the prefix's log,
    /// which shows any changes the original method made.
    /// </summary>
    [HarmonyPatch(typeof(RoundManager), nameof(RoundManager.LoadNewLevel))]
    [HarmonyPostfix]
    private static void PatchCHECK(ref SelectableLevel newLevel)
    {
        UtilsMod.MLS.LogInfo($"{RoundManager.Instance.hourTimeBetweenEnemySpawnBatches} {RoundManager.Instance.minEnemiesToSpawn} {RoundManager.Instance.minOutsideEnemiesToSpawn} {newLevel.maxEnemyPowerCount} {newLevel.maxOutsideEnemyPowerCount} {newLevel.maxDaytimeEnemyPowerCount} {newLevel.spawnProbabilityRange} {newLevel.daytimeEnemiesProbabilityRange} {newLevel.timeToArrive} {newLevel.OffsetFromGlobalTime}");

    }
    /// <summary>
    /// Adds a rarity-0 wrapper to TypeOfEnemies for each AddToEnemies entry whose prefab has an
    /// EnemyAI component and whose enemyName is not yet listed. The target list grows inside the
    /// loop, so a name repeated in AddToEnemies is added only once. An enemy added this way has
    /// weight 0 unless ChangeEnemyRarities gives it one.
    /// </summary>
    private static void AddEnemiesToLevel(List<SpawnableEnemyWithRarity> TypeOfEnemies, List<SpawnableEnemyWithRarity> AddToEnemies)
    {
        foreach (SpawnableEnemyWithRarity WrappedEnemy in AddToEnemies)
        {
            EnemyType Enemy = WrappedEnemy.enemyType;
            GameObject EnemyPrefab = Enemy.enemyPrefab;
            EnemyAI EnemyAI = EnemyPrefab.GetComponent<EnemyAI>();
            if (!EnemyAI) { continue; } // Check for AI
            bool Found = false;
            foreach (SpawnableEnemyWithRarity TypedWrappedEnemy in TypeOfEnemies)
            {
                if (TypedWrappedEnemy.enemyType.enemyName != Enemy.enemyName) { continue; }
                Found = true;
                break;
            }
            if (Found) { continue; }
            SpawnableEnemyWithRarity NewTypedWrappedEnemy = new SpawnableEnemyWithRarity();
            NewTypedWrappedEnemy.enemyType = Enemy;
            NewTypedWrappedEnemy.rarity = 0;
            TypeOfEnemies.Add(NewTypedWrappedEnemy);
        }
    }
    /// <summary>
    /// Sets each rarity from the map's &lt;name&gt;SpawnWeight entry, keyed by enemyType.name
    /// rather than enemyName. Entries without that key keep their rarity and get no weather change.
    /// With map spawn modifiers off, the entry's default value is used instead of the user's value.
    /// </summary>
    private static void ChangeEnemyRarities(List<SpawnableEnemyWithRarity> TypeOfEnemies, MapLevel Map, LevelWeatherType Weather)
    {
        for (int Index = 0; Index < TypeOfEnemies.Count; Index++)
        {
            SpawnableEnemyWithRarity WrappedEnemy = TypeOfEnemies[Index];
            if (!MapSettings.Settings.ContainsKey(Map)) { continue; }
            Dictionary<string, ConfigEntryBase> ActiveMapSettings = MapSettings.Settings[Map];
            if (!ActiveMapSettings.ContainsKey(WrappedEnemy.enemyType.name + "SpawnWeight")) { continue; }
            ConfigEntry<int> ActiveMapSetting = (ConfigEntry<int>)ActiveMapSettings[WrappedEnemy.enemyType.name + "SpawnWeight"];
            WrappedEnemy.rarity = MapSettings.SpawnModifiersEnabled.Value ? ActiveMapSetting.Value : (int)ActiveMapSetting.DefaultValue;
            if (!WeatherSettings.SpawnModifiersEnabled.Value || !WeatherSettings.Settings.ContainsKey(Weather)) { continue; }
            Dictionary<string, ConfigEntryBase> ActiveWeatherSettings = WeatherSettings.Settings[Weather];
            // The product is truncated to int before the added weight is applied. For example,
            // rarity 30 with multiplier 1.5 and add 5 gives (int)45 + 5 = 50. Both keys are read
            // with the indexer, so the weather dictionary must contain them for every enemy that
            // reaches this line.
            WrappedEnemy.rarity = (int)(WrappedEnemy.rarity * (ActiveWeatherSettings[WrappedEnemy.enemyType.name + "MapSpawnMultiplier"] as ConfigEntry<float>).Value) + (ActiveWeatherSettings[WrappedEnemy.enemyType.name + "AddSpawnWeight"] as ConfigEntry<int>).Value;
        }
    }
    /// <summary>
    /// Among prefixes on LoadNewLevel, a higher Harmony priority runs earlier, so these edits are
    /// in place before lower-priority prefixes and the original method read the level.
    /// </summary>
    [HarmonyPatch(typeof(RoundManager), nameof(RoundManager.LoadNewLevel))]
    [HarmonyPrefix]
    [HarmonyPriority(1114)]
    private static void PatchLoadNewLevel(ref SelectableLevel newLevel)
    {
        // levelID is cast directly to MapLevel to key MapSettings.Settings. A level whose ID has
        // no entry skips the block below.
        MapLevel Map = (MapLevel)newLevel.levelID;
        LevelWeatherType Weather = newLevel.currentWeather;

        if (MapSettings.SpawnModifiersEnabled.Value && MapSettings.Settings.ContainsKey(Map))
        {
            Dictionary<string, ConfigEntryBase> ActiveMapSettings = MapSettings.Settings[Map];
            // For these three values the default (2 for the batch interval, 0 for the two
            // minimums) means RoundManager's current value is left as it is. The level fields
            // below are overwritten in every case.
            if (((ConfigEntry<int>)ActiveMapSettings["HourTimeBetweenEnemySpawnBatches"]).Value != 2) RoundManager.Instance.hourTimeBetweenEnemySpawnBatches = ((ConfigEntry<int>)ActiveMapSettings["HourTimeBetweenEnemySpawnBatches"]).Value;
            if (((ConfigEntry<int>)ActiveMapSettings["MinEnemiesToSpawn"]).Value != 0) RoundManager.Instance.minEnemiesToSpawn = ((ConfigEntry<int>)ActiveMapSettings["MinEnemiesToSpawn"]).Value;
            if (((ConfigEntry<int>)ActiveMapSettings["MinOutsideEnemiesToSpawn"]).Value != 0) RoundManager.Instance.minOutsideEnemiesToSpawn = ((ConfigEntry<int>)ActiveMapSettings["MinOutsideEnemiesToSpawn"]).Value;
            newLevel.maxEnemyPowerCount = ((ConfigEntry<int>)ActiveMapSettings["MaxEnemyPower"]).Value;
            newLevel.maxOutsideEnemyPowerCount = ((ConfigEntry<int>)ActiveMapSettings["MaxOutsideEnemyPower"]).Value;
            newLevel.maxDaytimeEnemyPowerCount = ((ConfigEntry<int>)ActiveMapSettings["MaxDaytimeEnemyPower"]).Value;
            newLevel.spawnProbabilityRange = ((ConfigEntry<float>)ActiveMapSettings["SpawnProbabilityRange"]).Value;
            newLevel.daytimeEnemiesProbabilityRange = ((ConfigEntry<float>)ActiveMapSettings["DaytimeEnemiesProbabilityRange"]).Value;
            newLevel.timeToArrive = ((ConfigEntry<float>)ActiveMapSettings["TimeToArrive"]).Value;
            newLevel.OffsetFromGlobalTime = ((ConfigEntry<float>)ActiveMapSettings["OffsetFromGlobalTime"]).Value;
        }
        UtilsMod.MLS.LogInfo($"{RoundManager.Instance.hourTimeBetweenEnemySpawnBatches} {RoundManager.Instance.minEnemiesToSpawn} {RoundManager.Instance.minOutsideEnemiesToSpawn} {newLevel.maxEnemyPowerCount} {newLevel.maxOutsideEnemyPowerCount} {newLevel.maxDaytimeEnemyPowerCount} {newLevel.spawnProbabilityRange} {newLevel.daytimeEnemiesProbabilityRange} {newLevel.timeToArrive} {newLevel.OffsetFromGlobalTime}");
        List<SpawnableEnemyWithRarity> Enemies = newLevel.Enemies;
        List<SpawnableEnemyWithRarity> OutsideEnemies = newLevel.OutsideEnemies;
        List<SpawnableEnemyWithRarity> DaytimeEnemies = newLevel.DaytimeEnemies;
        SelectableLevel[] Levels = StartOfRound.Instance.levels;
        // Merging from all levels happens before rarities are set, so enemies borrowed from other
        // levels get their weights in the same pass.
        for(int Index=0;Index<Levels.Length;Index++)
        {
            AddEnemiesToLevel(Enemies, Levels[Index].Enemies);
            AddEnemiesToLevel(OutsideEnemies, Levels[Index].OutsideEnemies);
            AddEnemiesToLevel(DaytimeEnemies, Levels[Index].DaytimeEnemies);
        }
        UtilsMod.MLS.LogInfo("ENEMIESSSSSSSSSSSSSSSSSSSSSS");
        ChangeEnemyRarities(Enemies, Map, Weather);
        UtilsMod.MLS.LogInfo("OUTSIDE ENEMIESSSSSSSSSSSSSSSSSSSSSS");
        ChangeEnemyRarities(OutsideEnemies, Map, Weather);
        UtilsMod.MLS.LogInfo("DAYTIME ENEMIESSSSSSSSSSSSSSSSSSSSSS");
        ChangeEnemyRarities(DaytimeEnemies, Map, Weather);
    }
}
