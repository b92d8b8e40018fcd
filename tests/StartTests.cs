/*
 * Checks plugin start-up from end to end. Every Harmony patch declared in the plugin assemblies
 * must be applied. The first start writes default config files, and a later start reads them back
 * after hand edits. Keys and sections from older config layouts are moved to their current names.
 * Each file-based test works in its own folder from NewGameFolder, calls RunExample, then inspects
 * the output and the files.
 */
using System.IO;
using System.Linq;
using System.Reflection;
using BepInEx.Configuration;
using HarmonyLib;
using LethalUtilities;
using Xunit;

public class StartTests : GameTest
{
    [Fact]
    public void StartAppliesEveryPatchOfTheThreePlugins()
    {
        // Gathers one target per HarmonyPatch attribute on static methods. DeclaredMethod looks
        // only at methods declared on that type, not at inherited ones.
        MethodBase[] targets = Program.Plugins.SelectMany(assembly => assembly.GetTypes())
            .SelectMany(type => type.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
            .SelectMany(method => method.GetCustomAttributes<HarmonyPatch>())
            .Select(patch => AccessTools.DeclaredMethod(patch.info.declaringType, patch.info.methodName))
            .ToArray();

        // The count is fixed, so adding or removing a patch attribute means updating it.
        Assert.Equal(39, targets.Length);
        Assert.All(targets, target => Assert.Contains(target, Harmony.GetAllPatchedMethods()));
    }

    [Fact]
    public void FirstStartWritesTheDefaultsAndTheNextStartReadsTheEdits()
    {
        string game = NewGameFolder();
        string settings = Path.Combine(game, "BepInEx", "config", "LethalUtilities");
        Assert.Contains("ship item capacity: 45", RunExample(game));
        Assert.Equal(11, Directory.GetFiles(settings, "*.cfg").Length);
        Assert.Equal("1.2.7", Value(Path.Combine(settings, "GeneralSettings.cfg"), "Active Settings", "ModVersion"));
        string company = Path.Combine(settings, "CompanySettings.cfg");
        Assert.Contains("## How long the cooldown is for ringing the bell.", File.ReadAllText(company));
        Assert.Equal("1", Value(company, "Company Settings", "BellCooldown"));

        string general = Path.Combine(settings, "GeneralSettings.cfg");
        // Both files start with ConfigEnabled false, so it is switched on for the edited values to
        // be read on the next start.
        File.WriteAllText(general, File.ReadAllText(general).Replace("ConfigEnabled = false", "ConfigEnabled = true").Replace("SaveItemCount = 45", "SaveItemCount = 60"));
        File.WriteAllText(company, File.ReadAllText(company).Replace("ConfigEnabled = false", "ConfigEnabled = true").Replace("BellCooldown = 1", "BellCooldown = 50"));
        string character = Path.Combine(settings, "CharacterSettings.cfg");
        // Deletes the InfStamina entry, so the next start has to restore it with its default of
        // false.
        File.WriteAllText(character, File.ReadAllText(character).Replace("InfStamina = false", ""));
        string output = RunExample(game);

        Assert.Contains("ship item capacity: 60", output);
        // BellCooldown was edited to 50 but comes back as 30 in both the output and the file.
        // Start-up bounds the value and writes the bounded value back.
        Assert.Contains("bell cooldown 30 s", output);
        Assert.Equal("30", Value(company, "Company Settings", "BellCooldown"));
        Assert.Equal("false", Value(character, "Character Settings", "InfStamina"));
    }

    [Fact]
    public void OlderSettingsMoveToTheirNewPlaces()
    {
        string game = NewGameFolder();
        string settings = Directory.CreateDirectory(Path.Combine(game, "BepInEx", "config", "LethalUtilities")).FullName;
        string map = Path.Combine(settings, "MapSettings.cfg");
        string weather = Path.Combine(settings, "WeatherSettings.cfg");
        // Writes settings in an older layout. The enable flag is named MapConfigEnabled, and the
        // scrap scalar carries the moon name in its key under a differently named section.
        File.WriteAllText(map, "[Active Settings]\nMapConfigEnabled = true\n\n[Experimentation Settings]\nExperimentationScrapAmountScalar = 2\n");
        File.WriteAllText(weather, "[Normal Weather Settings]\nDefaultWeatherMapScalar = 3\n");

        Assert.Contains("amount x2", RunExample(game, "Experimentation"));
        Assert.Equal("true", Value(map, "Active Settings", "ConfigEnabled"));
        Assert.DoesNotContain("MapConfigEnabled", File.ReadAllText(map));
        Assert.Equal("2", Value(map, "Experimentation Scrap Settings", "ScrapAmountScalar"));
        Assert.DoesNotContain("ExperimentationScrapAmountScalar", File.ReadAllText(map));
        Assert.Equal("3", Value(weather, "Normal Map Settings", "MapScalar"));
        Assert.DoesNotContain("DefaultWeatherMapScalar", File.ReadAllText(weather));
        // After migration, the map file has scrap and time modifiers enabled, while the weather
        // file has both disabled.
        Assert.Equal(new[] { "true", "true", "false", "false" }, new[] { Value(map, "Active Settings", "ScrapModifiersEnabled"),
            Value(map, "Active Settings", "TimeModifiersEnabled"), Value(weather, "Active Settings", "ScrapModifiersEnabled"), Value(weather, "Active Settings", "TimeModifiersEnabled") });

        game = NewGameFolder();
        settings = Directory.CreateDirectory(Path.Combine(game, "BepInEx", "config", "LethalUtilities")).FullName;
        map = Path.Combine(settings, "MapSettings.cfg");
        // With a GeneralSettings file recording version 1.2.1, the start resets Offense
        // MinScrapAmount to 14 and leaves Titan's 99 alone.
        File.WriteAllText(Path.Combine(settings, "GeneralSettings.cfg"), "[Active Settings]\nModVersion = 1.2.1\n");
        File.WriteAllText(map, "[Offense Scrap Settings]\nMinScrapAmount = 99\n\n[Titan Scrap Settings]\nMinScrapAmount = 99\n");
        RunExample(game);
        Assert.Equal("14", Value(map, "Offense Scrap Settings", "MinScrapAmount"));
        Assert.Equal("99", Value(map, "Titan Scrap Settings", "MinScrapAmount"));

        string from = NewGameFolder("From.cfg");
        string to = Path.Combine(Path.GetDirectoryName(from), "To.cfg");
        File.WriteAllText(from, "[Old]\nSpeed = 5\n");
        // ConfigTransfer reads Old/Speed from the first file and writes it as New/Speed in the
        // second, with default 1. It then removes the old key and returns the new entry holding 5.
        ConfigEntry<int> moved = UtilsMod.ConfigTransfer(new ConfigFile(from, true), new ConfigFile(to, true), "Old", "Speed", "New", "Speed", 1, "Speed.");
        Assert.Equal(5, moved.Value);
        Assert.Equal("5", Value(to, "New", "Speed"));
        Assert.Null(Value(from, "Old", "Speed"));
    }
}
