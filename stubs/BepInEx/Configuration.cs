// Stand-in for BepInEx's configuration: a working settings file of sections and keys, with the
// members that the plug-ins call.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace BepInEx.Configuration
{
    /// <summary>Two definitions are equal when their section and key are.</summary>
    public record ConfigDefinition(string Section, string Key);

    public class ConfigDescription
    {
        public string Description { get; }
        public AcceptableValueBase AcceptableValues { get; }

        public ConfigDescription(string description, AcceptableValueBase acceptableValues = null)
        {
            Description = description;
            AcceptableValues = acceptableValues;
        }
    }

    public abstract class AcceptableValueBase
    {
        public abstract object Clamp(object value);
        public abstract string ToDescriptionString();
    }

    public class AcceptableValueRange<T> : AcceptableValueBase where T : IComparable
    {
        public T MinValue { get; }
        public T MaxValue { get; }

        public AcceptableValueRange(T minValue, T maxValue)
        {
            MinValue = minValue;
            MaxValue = maxValue;
        }

        public override object Clamp(object value) =>
            MinValue.CompareTo(value) > 0 ? MinValue : MaxValue.CompareTo(value) < 0 ? MaxValue : value;

        public override string ToDescriptionString() => $"# Acceptable value range: From {MinValue} to {MaxValue}";
    }

    public abstract class ConfigEntryBase
    {
        public ConfigFile ConfigFile { get; }
        public ConfigDescription Description { get; }
        public Type SettingType { get; }
        public object DefaultValue { get; }
        public abstract object BoxedValue { get; set; }

        protected ConfigEntryBase(ConfigFile configFile, Type settingType, object defaultValue, ConfigDescription description)
        {
            ConfigFile = configFile;
            SettingType = settingType;
            DefaultValue = defaultValue;
            Description = description ?? new ConfigDescription("");
        }

        /// <summary>Takes the value as the file writes it; a value that does not read as the
        /// setting's type leaves the entry as it is.</summary>
        internal void SetSerializedValue(string text)
        {
            // BepInEx catches any exception here and logs a warning that the value is ignored.
            // This stub catches only format, argument and overflow errors, and logs nothing.
            try
            {
                BoxedValue = SettingType.IsEnum
                    ? Enum.Parse(SettingType, text, true)
                    : Convert.ChangeType(text, SettingType, CultureInfo.InvariantCulture);
            }
            catch (Exception e) when (e is FormatException or ArgumentException or OverflowException) { }
        }

        internal static string Serialize(object value) =>
            value is bool flag ? (flag ? "true" : "false") : Convert.ToString(value, CultureInfo.InvariantCulture);
    }

    public sealed class ConfigEntry<T> : ConfigEntryBase
    {
        private T value;

        internal ConfigEntry(ConfigFile configFile, T defaultValue, ConfigDescription description)
            : base(configFile, typeof(T), defaultValue, description)
        {
            value = defaultValue;
        }

        /// <summary>Kept within the acceptable values; a change writes the file.</summary>
        public T Value
        {
            get => value;
            set
            {
                value = (T)(Description.AcceptableValues?.Clamp(value) ?? value);
                if (Equals(this.value, value))
                    return;
                this.value = value;
                // BepInEx also raises SettingChanged and saves only while SaveOnConfigSet is on,
                // which is its default. This stub has no event and always saves.
                ConfigFile.Save();
            }
        }

        public override object BoxedValue
        {
            get => Value;
            set => Value = (T)value;
        }
    }

    public class ConfigFile
    {
        private readonly string configFilePath;
        private readonly Dictionary<ConfigDefinition, ConfigEntryBase> entries = new();
        /// <summary>Values read from the file that no Bind has claimed yet; Save keeps them.</summary>
        private readonly Dictionary<ConfigDefinition, string> orphanedEntries = new();

        /// <summary>A backslash in the path separates folders, as on the game's platform.</summary>
        public ConfigFile(string configPath, bool saveOnInit)
        {
            configFilePath = configPath.Replace('\\', Path.DirectorySeparatorChar);
            if (File.Exists(configFilePath))
                Reload();
            else if (saveOnInit)
                Save();
        }

        private void Reload()
        {
            string section = "";
            foreach (string line in File.ReadAllLines(configFilePath).Select(line => line.Trim()))
            {
                if (line.StartsWith('[') && line.EndsWith(']'))
                    section = line[1..^1];
                else if (!line.StartsWith('#') && line.IndexOf('=') is int split and > 0)
                    orphanedEntries[new ConfigDefinition(section, line[..split].Trim())] = line[(split + 1)..].Trim();
            }
        }

        /// <summary>A key that is bound already gives the same entry; a new one takes the value
        /// that the file holds for it, else its default, and is written to the file.</summary>
        public ConfigEntry<T> Bind<T>(ConfigDefinition configDefinition, T defaultValue, ConfigDescription configDescription = null)
        {
            if (entries.TryGetValue(configDefinition, out ConfigEntryBase bound))
                return (ConfigEntry<T>)bound;
            var entry = new ConfigEntry<T>(this, defaultValue, configDescription);
            entries[configDefinition] = entry;
            if (orphanedEntries.Remove(configDefinition, out string text))
                entry.SetSerializedValue(text);
            // BepInEx saves here only while SaveOnConfigSet is on; this stub always saves.
            Save();
            return entry;
        }

        public ConfigEntry<T> Bind<T>(string section, string key, T defaultValue, ConfigDescription configDescription = null) =>
            Bind(new ConfigDefinition(section, key), defaultValue, configDescription);

        public ConfigEntry<T> Bind<T>(string section, string key, T defaultValue, string description) =>
            Bind(new ConfigDefinition(section, key), defaultValue, new ConfigDescription(description));

        /// <summary>Drops the entry, or the value read for it, from what Save writes.</summary>
        public bool Remove(ConfigDefinition key) => entries.Remove(key) | orphanedEntries.Remove(key);

        public void Save()
        {
            var text = new StringBuilder();
            var keysBySection = entries.Keys.Concat(orphanedEntries.Keys).GroupBy(definition => definition.Section).OrderBy(group => group.Key, StringComparer.Ordinal);
            foreach (var section in keysBySection)
            {
                text.Append('[').Append(section.Key).Append("]\n\n");
                foreach (ConfigDefinition definition in section)
                {
                    if (entries.TryGetValue(definition, out ConfigEntryBase entry))
                    {
                        foreach (string line in entry.Description.Description.Split('\n'))
                            text.Append("## ").Append(line).Append('\n');
                        text.Append("# Setting type: ").Append(entry.SettingType.Name).Append('\n');
                        text.Append("# Default value: ").Append(ConfigEntryBase.Serialize(entry.DefaultValue)).Append('\n');
                        if (entry.Description.AcceptableValues != null)
                            text.Append(entry.Description.AcceptableValues.ToDescriptionString()).Append('\n');
                    }
                    string value = entry != null ? ConfigEntryBase.Serialize(entry.BoxedValue) : orphanedEntries[definition];
                    text.Append(definition.Key).Append(" = ").Append(value).Append("\n\n");
                }
            }
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(configFilePath)));
            File.WriteAllText(configFilePath, text.ToString());
        }
    }
}
