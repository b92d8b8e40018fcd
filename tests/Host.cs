using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using BepInEx;
using BepInEx.Bootstrap;
using BepInEx.Configuration;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The plug-ins start once in the test process, as the example starts them: through the
/// chainloader, with every settings group of LethalUtilities switched on in its files and a
/// PestControl.cfg that halves the Pest's weight. Each test builds a new world and sets the
/// settings that it needs; they are put back after it.
/// </summary>
public abstract class GameTest : IDisposable
{
    public static readonly string ConfigPath = NewGameFolder("BepInEx", "config");
    private readonly List<Action> restores = new();

    static GameTest()
    {
        Directory.CreateDirectory(Path.Combine(ConfigPath, "LethalUtilities"));
        foreach (string group in new[] { "General", "Round", "Company", "HUD", "Character", "Teleport", "Gear", "Map", "Weather", "Ship", "Lobby" })
            File.WriteAllText(Path.Combine(ConfigPath, "LethalUtilities", group + "Settings.cfg"),
                "[Active Settings]\nConfigEnabled = true\n" + (group == "Map" ? "SpawnModifiersEnabled = true\n" : ""));
        File.WriteAllText(Path.Combine(ConfigPath, "PestControl.cfg"), "[Pest]\nMultiplier = 0.5\n");
        Paths.ConfigPath = ConfigPath;
        Chainloader.Start(Program.Plugins);
    }

    public static string NewGameFolder(params string[] below)
    {
        string folder = Path.Combine(Path.GetTempPath(), "game-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(folder);
        return Path.Combine(below.Prepend(folder).ToArray());
    }

    /// <summary>Sets a setting that the plug-in has bound, for this test only.</summary>
    protected void Set<T>(ConfigFile file, string section, string key, T value)
    {
        ConfigEntry<T> entry = file.Bind(section, key, value, "");
        T old = entry.Value;
        restores.Add(() => entry.Value = old);
        entry.Value = value;
    }

    public void Dispose()
    {
        restores.Reverse();
        restores.ForEach(restore => restore());
    }

    public static string Slots(GrabbableObject[] slots) => string.Join(", ", slots.Select(item => item ? item.name : "empty"));

    public static string Rarities(SelectableLevel moon) => string.Join(", ", moon.Enemies.Select(enemy => $"{enemy.enemyType.enemyName} {enemy.rarity}"));

    /// <summary>The value of a key in a section of a settings file, or null.</summary>
    public static string Value(string file, string section, string key) => File.ReadAllText(file)
        .Split("\n[").FirstOrDefault(part => part.TrimStart('[').StartsWith(section + "]"))
        ?.Split('\n').FirstOrDefault(line => line.StartsWith(key + " = "))?[(key.Length + 3)..];

    /// <summary>Runs the example in a process of its own in a game folder, and returns what it prints.</summary>
    public static string RunExample(string gameFolder, params string[] args)
    {
        var start = new ProcessStartInfo("dotnet") { WorkingDirectory = gameFolder, RedirectStandardInput = true, RedirectStandardOutput = true };
        start.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "Example.dll"));
        args.ToList().ForEach(start.ArgumentList.Add);
        using Process process = Process.Start(start);
        process.StandardInput.Close();
        string output = process.StandardOutput.ReadToEnd();
        process.WaitForExit();
        Assert.Equal(0, process.ExitCode);
        return output;
    }
}
