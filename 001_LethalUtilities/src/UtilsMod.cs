/*
 * BepInEx plugin entry point that loads every settings group, migrates older config layouts and
 * applies only the Harmony patch classes whose settings enable them. Each area has its own static
 * ConfigFile under the plugin's config folder, created when the class is first used. The static
 * helpers bind an old key and a new key, copy the old value across only when the new one is still
 * at its default, then remove the old key and save, so a value moves once without overwriting
 * later edits. Awake creates the settings objects, runs the pre-1.2.0 migration, patches, then
 * records the current version.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using HarmonyLib;
using BepInEx;
using BepInEx.Configuration;
using BepInEx.Logging;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using GameNetcodeStuff;

namespace LethalUtilities
{
    [BepInPlugin(ModGUID, ModName, ModVersion)]
    public class UtilsMod : BaseUnityPlugin
    {
        private string[] Dependencies = { "BepInEx-BepInExPack-5.4.2100" };

        public const bool DEBUGGINGMODE = false;
        private const string ModGUID = "Veldaro.LethalUtils";
        private const string ModName = "LethalUtilities";
        private const string ModVersion = "1.2.7";
        private const string ModWebsite = "";
        private const string ModDescription = "(Fixed Scrap Multipliers) Unleash the CHAOS with LethalUtilities or keep things very vanilla, the choice is yours. This is a VERY handy mod for modpacks as it can change many variables in the game and can replace/complement many small mods.";

        /// <summary>
        /// Logger assigned at the start of Awake; it is null before then.
        /// </summary>
        public static ManualLogSource MLS;

        private readonly Harmony harmony = new Harmony(ModGUID);

        /// <summary>
        /// The second argument is saveOnInit, so each file is written when these static fields
        /// initialize, before Awake runs.
        /// </summary>
        public static ConfigFile GeneralConfig       = new ConfigFile(Paths.ConfigPath + "\\" + ModName + "\\GeneralSettings.cfg" ,  true);
        public static ConfigFile RoundConfig         = new ConfigFile(Paths.ConfigPath + "\\" + ModName + "\\RoundSettings.cfg"   ,  true);
        public static ConfigFile CompanyConfig       = new ConfigFile(Paths.ConfigPath + "\\" + ModName + "\\CompanySettings.cfg" ,  true);
        public static ConfigFile HUDConfig           = new ConfigFile(Paths.ConfigPath + "\\" + ModName + "\\HUDSettings.cfg"     ,  true);
        public static ConfigFile CharacterConfig     = new ConfigFile(Paths.ConfigPath + "\\" + ModName + "\\CharacterSettings.cfg",  true);
        public static ConfigFile TeleportConfig      = new ConfigFile(Paths.ConfigPath + "\\" + ModName + "\\TeleportSettings.cfg" ,  true);
        public static ConfigFile GearConfig          = new ConfigFile(Paths.ConfigPath + "\\" + ModName + "\\GearSettings.cfg"     ,  true);
        public static ConfigFile MapConfig           = new ConfigFile(Paths.ConfigPath + "\\" + ModName + "\\MapSettings.cfg"      ,  true);
        public static ConfigFile WeatherConfig       = new ConfigFile(Paths.ConfigPath + "\\" + ModName + "\\WeatherSettings.cfg"  ,  true);
        public static ConfigFile ShipConfig          = new ConfigFile(Paths.ConfigPath + "\\" + ModName + "\\ShipSettings.cfg"     ,  true);
        public static ConfigFile LobbyConfig         = new ConfigFile(Paths.ConfigPath + "\\" + ModName + "\\LobbySettings.cfg"    ,  true);
        /// <summary>
        /// Reads "&lt;1.2.0" whenever the file has no ModVersion key, which Awake takes as a config
        /// saved before 1.2.0.
        /// </summary>
        public static ConfigEntry<string> MODVERSION = GeneralConfig.Bind<string>("Active Settings", "ModVersion", "<1.2.0", "Version of the mod from which the configs were saved.");

        /// <summary>
        /// Merges an old per-section enable flag into "Active Settings"/ConfigEnabled: the result
        /// is true if either key is true, e.g. old true and new false yields true. The old key is
        /// then removed and the file saved, so it is gone from the file after the first load that
        /// sees it.
        /// </summary>
        public static ConfigEntry<bool> FixConfigEnabledEntryV1_2_0(ConfigFile CONFIG, ConfigDefinition CD, string Description)
        {
            ConfigEntry<bool> Default = CONFIG.Bind("Active Settings", "ConfigEnabled", false, Description);
            ConfigEntry<bool> ConfigEnableEntry = CONFIG.Bind(CD.Section, CD.Key, false, "[DEPRECATED]: Moved to ConfigEnabled, but still works if either is set to true.\n" + Description);

            Default.Value = Default.Value || ConfigEnableEntry.Value;

            CONFIG.Remove(CD);
            CONFIG.Save();

            return Default;
        }

        /// <summary>
        /// Moves a float from section "&lt;PrefixName&gt; Settings" key
        /// "&lt;PrefixName&gt;&lt;Variable&gt;" to section "&lt;PrefixName&gt;
        /// &lt;AddPrefixToNew&gt; Settings" key "&lt;Variable&gt;", with "$VAR" in the description
        /// replaced by Variable.
        /// </summary>
        public static ConfigEntry<float> NewFloatEntryWithOtherVar(ConfigFile CONFIG, string PrefixName, string Variable, string AddPrefixToNew, float DefaultValue, string Description)
        {
            ConfigEntry<float> OldConfigEntry = CONFIG.Bind<float>(new ConfigDefinition(PrefixName + " Settings", PrefixName + Variable), DefaultValue);
            ConfigEntry<float> ConfigEntry = CONFIG.Bind(PrefixName + " " + AddPrefixToNew + " Settings", Variable ?? "", DefaultValue, Description.Replace("$VAR", Variable));

            // The old value wins only if it was changed and the new one was not: with default 1,
            // old 2 and new 1 the new entry becomes 2, but a new value of 3 stays 3. The
            // comparison is exact float equality.
            if( OldConfigEntry.Value != (float)OldConfigEntry.DefaultValue && ConfigEntry.Value == (float)ConfigEntry.DefaultValue )
            {
                ConfigEntry.Value = OldConfigEntry.Value;
            }
            
            CONFIG.Remove( new ConfigDefinition( PrefixName + " Settings", PrefixName + Variable ) );
            CONFIG.Save();

            return ConfigEntry;
        }

        public static ConfigEntry<T> ConfigTransfer<T>( ConfigFile FromConfigFile, ConfigFile ToConfigFile, ConfigDefinition FromDefinition, ConfigDefinition ToDefinition, T DefaultValue, ConfigDescription Description)
        {
            ConfigEntry<T> OldConfigEntry = FromConfigFile.Bind<T>( FromDefinition, DefaultValue );
            ConfigEntry<T> ConfigEntry    = ToConfigFile  .Bind<T>( ToDefinition  , DefaultValue, Description );

            // Same rule as the float helper, using Equals so it works for any T.
            if ( OldConfigEntry.Value.Equals(OldConfigEntry.DefaultValue) == false && ConfigEntry.Value.Equals(ConfigEntry.DefaultValue) == true )
            {
                ConfigEntry.Value = OldConfigEntry.Value;
                // When both definitions live in one file, the Save below already writes the copied
                // value, so only a separate target file needs its own save.
                if ( FromConfigFile != ToConfigFile )
                    ToConfigFile.Save();
            }

            FromConfigFile.Remove( new ConfigDefinition(FromDefinition.Section, FromDefinition.Key) );
            FromConfigFile.Save();

            return ConfigEntry;
        }
        /// <summary>
        /// These overloads build ConfigDefinitions and ConfigDescriptions from strings, and the
        /// single-file forms pass the same file as source and target.
        /// </summary>
        public static ConfigEntry<T> ConfigTransfer<T>( ConfigFile FromConfigFile, ConfigFile ToConfigFile, string FromCategory, string FromVariable, string ToCategory, string ToVariable, T DefaultValue, string Description)
        {
            return ConfigTransfer<T>(FromConfigFile, ToConfigFile, new ConfigDefinition(FromCategory, FromVariable), new ConfigDefinition(ToCategory, ToVariable), DefaultValue, new ConfigDescription(Description));
        }
        public static ConfigEntry<T> ConfigTransfer<T>( ConfigFile ConfigFile, string FromCategory, string FromVariable, string ToCategory, string ToVariable, T DefaultValue, string Description)
        {
            return ConfigTransfer<T>(ConfigFile, ConfigFile, new ConfigDefinition(FromCategory, FromVariable), new ConfigDefinition(ToCategory, ToVariable), DefaultValue, new ConfigDescription(Description));
        }
        public static ConfigEntry<T> ConfigTransfer<T>( ConfigFile ConfigFile, ConfigDefinition FromDefinition, ConfigDefinition ToDefinition, T DefaultValue, string Description)
        {
            return ConfigTransfer<T>(ConfigFile, ConfigFile, FromDefinition, ToDefinition, DefaultValue, new ConfigDescription(Description));
        }
        /// <summary>
        /// Renames a key within one section of one file.
        /// </summary>
        public static ConfigEntry<T> ConfigTransfer<T>( ConfigFile ConfigFile, string Category, string FromVariable, string ToVariable, T DefaultValue, string Description)
        {
            return ConfigTransfer<T>(ConfigFile, ConfigFile, new ConfigDefinition(Category, FromVariable), new ConfigDefinition(Category, ToVariable), DefaultValue, new ConfigDescription(Description));
        }
        
        void Awake()
        {
            MLS = BepInEx.Logging.Logger.CreateLogSource(ModGUID);

            MLS.LogInfo("Loading all settings.");

            // The settings objects are created before the migration block reads their static
            // entries.
            new GeneralSettings();
            new RoundSettings();
            new CompanySettings();
            new HUDSettings();
            new CharacterSettings();
            new TeleportSettings();
            new GearSettings();
            new WeatherSettings();
            new MapSettings();

            #region ModVersion <1.2.0 Legacy Migration

            // True only when ModVersion holds exactly "<1.2.0", meaning the saved file had no
            // version key or that literal. Each area's scrap and time modifier switches then copy
            // its ConfigEnabled, e.g. WeatherSettings.ConfigEnabled true turns both weather
            // switches on.
            if ( (string)MODVERSION.DefaultValue == MODVERSION.Value && MODVERSION.Value == "<1.2.0" )
            {
                WeatherSettings.ScrapModifiersEnabled.Value = WeatherSettings.ConfigEnabled.Value;
                MapSettings.ScrapModifiersEnabled.Value = MapSettings.ConfigEnabled.Value;
                
                WeatherSettings.TimeModifiersEnabled.Value = WeatherSettings.ConfigEnabled.Value;
                MapSettings.TimeModifiersEnabled.Value = MapSettings.ConfigEnabled.Value;
                
                WeatherConfig.Save();
                MapConfig.Save();
            }

            #endregion

            new MultipliersSettings();
            new SpawnSettings();

            new ShipSettings();
            new LobbySettings();

            MLS.LogInfo("YEEEEEEEET");

            // Patches are chosen once here; changing a ConfigEnabled value later in the session
            // neither adds nor removes a patch class.
            if ( GeneralSettings.ConfigEnabled.Value )
                harmony.PatchAll(typeof(GeneralPatch));
            if ( RoundSettings.ConfigEnabled.Value )
                harmony.PatchAll(typeof(RoundPatch));
            if ( CompanySettings.ConfigEnabled.Value )
                harmony.PatchAll(typeof(CompanyPatch));
            if ( HUDSettings.ConfigEnabled.Value )
                harmony.PatchAll(typeof(HUDPatch));
            if ( CharacterSettings.ConfigEnabled.Value )
                harmony.PatchAll(typeof(CharacterPatch));
            if ( TeleportSettings.ConfigEnabled.Value )
                harmony.PatchAll(typeof(TeleportPatch));
            if ( GearSettings.ConfigEnabled.Value )
                harmony.PatchAll(typeof(GearPatch));
            if ( MapSettings.ConfigEnabled.Value )
                harmony.PatchAll(typeof(MapPatch));
            if ( WeatherSettings.ConfigEnabled.Value )
                harmony.PatchAll(typeof(WeatherPatch));
            // MultipliersPatch needs either map or weather settings enabled, and SpawnPatch also
            // needs either spawn switch; e.g. map disabled, weather enabled and only the map spawn
            // switch on still applies both.
            if ( MapSettings.ConfigEnabled.Value || WeatherSettings.ConfigEnabled.Value )
            {
                harmony.PatchAll(typeof(MultipliersPatch));
                if ( MapSettings.SpawnModifiersEnabled.Value || WeatherSettings.SpawnModifiersEnabled.Value )
                    harmony.PatchAll(typeof(SpawnPatch));
            }
            if ( ShipSettings.ConfigEnabled.Value )
                harmony.PatchAll(typeof(ShipPatch));
            if ( LobbySettings.ConfigEnabled.Value )
                harmony.PatchAll(typeof(LobbyPatch));
            
            MLS.LogInfo("All enabled patches have been executed.");

            #region ModVersion Save

            // This definition is already bound by MODVERSION, so Bind returns that entry and
            // ignores the default given here; setting and saving the current version makes the
            // migration condition false on later launches.
            ConfigEntry<string> MyConfigEntry = GeneralConfig.Bind("Active Settings", "ModVersion", ModVersion, "Version of the mod from which the configs were saved.");
            MyConfigEntry.Value = ModVersion;
            GeneralConfig.Save();

            MLS.LogInfo("Saved mod version to GeneralConfig.");

            #endregion
        }
    }
}
