/*
 * Builds per-enemy spawn weight settings from a config file: GetWeights opens the file once,
 * collects each distinct enemy type across every moon in the terminal's catalogue, binds a
 * Multiplier and Addition entry per enemy name, and returns them keyed by name.
 */
using BepInEx.Configuration;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

namespace PestControl
{
    internal static class Config
    {
        public static Dictionary<string, Vector2> GetWeights(Terminal terminal)
        {
            CheckFile();
            
            // Gather unique enemies
            var enemies = new HashSet<EnemyType>();
            foreach (var moon in terminal.moonsCatalogueList)
            {
                var add = new System.Action<EnemyType>((x) => { if (!enemies.TryGetValue(x, out _)) enemies.Add(x); });
                moon.Enemies.Select(x => x.enemyType).ToList().ForEach(add);
                moon.DaytimeEnemies.Select(x => x.enemyType).ToList().ForEach(add);
                moon.OutsideEnemies.Select(x => x.enemyType).ToList().ForEach(add);
            }

            // Get and populate entries
            var weights = new Dictionary<string, Vector2>();
            foreach (var type in enemies)
            {
                string title = type.enemyName;
                // x is the multiplier and y the addition; with Multiplier 0.5 and Addition 10, a
                // rarity of 40 becomes 30. Enemy types sharing a name share one entry.
                weights[title] = new Vector2(
                    _configFile.Bind(title, "Multiplier", 1.0f, "Scales spawn weight. Set to 0 to override with Addition.").Value,
                    _configFile.Bind(title, "Addition", 0.0f, "Adjusts weight after Multiplier. Use for precise control.").Value
                );
                Plugin.Log.LogInfo($"{title}:");
                Plugin.Log.LogInfo($"Multiplier:{weights[title].x} Addition:{weights[title].y}");
            }

            return weights;
        }

        private static void CheckFile()
        {
            // Created on the first call only; later calls reuse the same file.
            _configFile ??= new ConfigFile(_configPath, true);
        }

        private static string _configPath = Path.Combine(BepInEx.Paths.ConfigPath, "PestControl.cfg");
        private static ConfigFile _configFile;
    }
}
