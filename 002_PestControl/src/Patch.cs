using HarmonyLib;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace PestControl
{
    internal static class Patch
    {
        /// <summary>
        /// Runs as a prefix so rarities are scaled before the level spawns; each load scales the
        /// rarity it had before this patch last scaled it, so loads don't compound.
        /// </summary>
        [HarmonyPatch(typeof(RoundManager), "LoadNewLevel"), HarmonyPrefix]
        private static void LoadNewLevel(ref SelectableLevel newLevel)
        {
            // For each enemy on the new level
            foreach (var enemy in newLevel.Enemies
                .Concat(newLevel.DaytimeEnemies)
                .Concat(newLevel.OutsideEnemies)
                .ToList()
            )
                // For each populated weight read from config
                foreach (var pair in weights)
                {
                    // Names are matched rather than types, so any enemy sharing a configured name
                    // is scaled.
                    var entry = pair.Key;
                    // If enemy name matches current weight
                    if (entry == enemy.enemyType.enemyName)
                    {
                        // Set new rarity according to weight
                        int rarity = enemy.rarity;
                        // A rarity set anew since the last load, by the game or another plug-in, is
                        // the new base; one still as scaled here is scaled from its old base.
                        if (!scaledRarities.TryGetValue(enemy, out var last) || last.scaled != rarity) last = (rarity, rarity);
                        // Truncates toward zero, so multiplier 0.5 on rarity 25 plus 0 gives 12,
                        // and a negative result stays negative.
                        enemy.rarity = (int)(last.baseRarity * pair.Value.x + pair.Value.y);
                        scaledRarities[enemy] = (last.baseRarity, enemy.rarity);
                        Plugin.Log.LogInfo($"{entry}, old rarity: {rarity}, new rariy: {enemy.rarity}");

                        // Break from weights loop
                        break;
                    }
                }
        }

        /// <summary>
        /// Weights stay empty until the terminal starts, so levels loaded earlier keep their
        /// rarities.
        /// </summary>
        [HarmonyPatch(typeof(Terminal), "Start"), HarmonyPostfix]
        private static void Start(Terminal __instance)
        {
            // Populate configuration file
            weights = Config.GetWeights(__instance);
        }

        private static Dictionary<string, Vector2> weights = new();

        private static Dictionary<SpawnableEnemyWithRarity, (int baseRarity, int scaled)> scaledRarities = new();
    }
}
