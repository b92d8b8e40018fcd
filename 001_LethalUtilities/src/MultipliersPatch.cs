/*
 * Scales each generated level from MapSettings and WeatherSettings. Before GenerateNewFloor it
 * multiplies a global map scalar by the current level's and weather's entries into
 * mapSizeMultiplier. Before SpawnScrapInLevel it can overwrite the level's scrap ranges, then
 * builds scrap, day-speed and time-speed multipliers from global, per-level and per-weather
 * factors. Per-level and per-weather entries are found in Settings dictionaries by level or
 * weather, then by string key. A postfix rescales LungProp's value by the current scrap value
 * multiplier.
 */
using BepInEx.Configuration;
using BepInEx.Logging;
using HarmonyLib;
using UnityEngine;

namespace LethalUtilities;

internal class MultipliersPatch
{
    [HarmonyPatch(typeof(RoundManager), "GenerateNewFloor"), HarmonyPrefix]
    static void PatchLevelMultiplierSettings (RoundManager __instance)
    {
        float MapMult = 1f;
        if (MapSettings.MapModifiersEnabled.Value)
        {
            MapMult = MapSettings.MapScalar.Value;

            // levelID is cast straight to MapLevel; levels with no entry in Settings use the
            // global scalar alone.
            MapLevel currLevel = (MapLevel)__instance.currentLevel.levelID;
            if (MapSettings.Settings.ContainsKey(currLevel))
            {
                var vals = MapSettings.Settings[currLevel];

                MapMult *= (vals["MapScalar"] as ConfigEntry<float>).Value;
            }
        }
        else
        {
            // With map modifiers off, the bound defaults are used instead of the user's values;
            // DefaultValue is an object and needs the cast.
            MapMult = (float)MapSettings.MapScalar.DefaultValue;

            MapLevel currLevel = (MapLevel)__instance.currentLevel.levelID;
            if (MapSettings.Settings.ContainsKey(currLevel))
            {
                var vals = MapSettings.Settings[currLevel];

                MapMult *= (float)(vals["MapScalar"] as ConfigEntry<float>).DefaultValue;
            }
        }

        // Weather can still scale the map while map modifiers are off.
        if (WeatherSettings.MapModifiersEnabled.Value)
        {
            LevelWeatherType currWeather = __instance.currentLevel.currentWeather;
            if (WeatherSettings.Settings.ContainsKey(currWeather))
            {
                var vals = WeatherSettings.Settings[currWeather];

                MapMult *= (vals["MapScalar"] as ConfigEntry<float>).Value;
            }
        }
        
        // Never below 1: MapScalar 2, level 0.75 and weather 0.5 give 0.75, which is stored as 1.
        __instance.mapSizeMultiplier = Mathf.Max(MapMult, 1f);
    }

    [HarmonyPatch(typeof(RoundManager), "SpawnScrapInLevel"), HarmonyPrefix]
    static void PatchMultiplierSettings (RoundManager __instance)
    {
        MapLevel currLevel = (MapLevel)__instance.currentLevel.levelID;
        // The level's scrap ranges are replaced only when the map config is on, its scrap
        // modifiers are on, and this level has an entry.
        if (MapSettings.ConfigEnabled.Value &&
            MapSettings.ScrapModifiersEnabled.Value &&
            MapSettings.Settings.ContainsKey(currLevel))
        {
            var vals = MapSettings.Settings[currLevel];
            __instance.currentLevel.minScrap = (vals["MinScrapAmount"] as ConfigEntry<int>).Value;
            __instance.currentLevel.maxScrap = (vals["MaxScrapAmount"] as ConfigEntry<int>).Value;
            __instance.currentLevel.minTotalScrapValue = (vals["MinTotalScrapValue"] as ConfigEntry<int>).Value;
            __instance.currentLevel.maxTotalScrapValue = (vals["MaxTotalScrapValue"] as ConfigEntry<int>).Value;
        }

        float ScrapAmountMult = 1f;
        float ScrapValueMult = 1f;
        float SpawnRateMult = 1f;
        float DayCycleMult = 1f;
        
        if (MapSettings.ConfigEnabled.Value)
        {
            // Global scalars apply whenever the map config is on; SpawnRateMult takes DayScalar
            // and DayCycleMult takes TimeSpeedScalar.
            ScrapAmountMult = MapSettings.ScrapAmountScalar.Value;
            ScrapValueMult = MapSettings.ScrapValueScalar.Value;
            DayCycleMult = MapSettings.TimeSpeedScalar.Value;
            SpawnRateMult = MapSettings.DayScalar.Value;

            if (MapSettings.Settings.ContainsKey(currLevel))
            {
                var vals = MapSettings.Settings[currLevel];
                if (MapSettings.ScrapModifiersEnabled.Value)
                {
                    ScrapAmountMult *= (vals["ScrapAmountScalar"] as ConfigEntry<float>).Value;
                    ScrapValueMult *= (vals["ScrapValueScalar"] as ConfigEntry<float>).Value;
                }
                if (MapSettings.TimeModifiersEnabled.Value)
                {
                    SpawnRateMult *= (vals["DayScalar"] as ConfigEntry<float>).Value;
                    DayCycleMult *= (vals["TimeSpeedScalar"] as ConfigEntry<float>).Value;
                }
            }
        }

        // Weather factors multiply onto the map result, or onto 1 when the map config is off. For
        // example, ScrapValueScalar 1.5, level 2 and weather 0.5 give 1.5.
        if (WeatherSettings.ConfigEnabled.Value)
        {
            LevelWeatherType currWeather = __instance.currentLevel.currentWeather;
            if (WeatherSettings.Settings.ContainsKey(currWeather))
            {
                var vals = WeatherSettings.Settings[currWeather];
                if (WeatherSettings.ScrapModifiersEnabled.Value)
                {
                    ScrapAmountMult *= (vals["ScrapAmountScalar"] as ConfigEntry<float>).Value;
                    ScrapValueMult *= (vals["ScrapValueScalar"] as ConfigEntry<float>).Value;
                }
                if (WeatherSettings.TimeModifiersEnabled.Value)
                {
                    SpawnRateMult *= (vals["DayScalar"] as ConfigEntry<float>).Value;
                    DayCycleMult *= (vals["TimeSpeedScalar"] as ConfigEntry<float>).Value;
                }
            }
        }

        // Written if either source enables the group, replacing the game's value even when every
        // factor stayed 1.
        if (WeatherSettings.ScrapModifiersEnabled.Value || MapSettings.ScrapModifiersEnabled.Value)
        {
            __instance.scrapAmountMultiplier = ScrapAmountMult;
            __instance.scrapValueMultiplier = ScrapValueMult;
        }
        if (WeatherSettings.TimeModifiersEnabled.Value || MapSettings.TimeModifiersEnabled.Value)
        {
            // SpawnRateMult goes to the level's DaySpeedMultiplier, and DayCycleMult goes to the
            // time script's global speed.
            __instance.currentLevel.DaySpeedMultiplier = SpawnRateMult;
            __instance.timeScript.globalTimeSpeedMultiplier = DayCycleMult;
        }
    }

    [HarmonyPatch(typeof(LungProp), "DisconnectFromMachinery"), HarmonyPostfix]
    static void FixApparatusScrapValMult (LungProp __instance)
    {
        // Truncates to int: value 75 with multiplier 1.5 gives 112.
        __instance.SetScrapValue((int)(__instance.scrapValue * RoundManager.Instance.scrapValueMultiplier));
    }
}
