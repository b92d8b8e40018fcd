/*
 * Drives two plugins through a fresh World per test. PestControlTests reads the generated settings
 * file and the enemy rarities after level loads. TerminalColorsTests types sentences into the
 * terminal and compares the node text with the colours of the terminal texts, light and header.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class PestControlTests : GameTest
{
    [Fact]
    public void TerminalStartWritesASectionPerEnemyAndLoadingALevelScalesItsRarity()
    {
        var world = new World();
        string settings = Path.Combine(ConfigPath, "PestControl.cfg");
        // Section headers are the lines starting with '['. Five means one section for each of the
        // four named enemies plus Pest.
        Assert.Equal(5, File.ReadLines(settings).Count(line => line.StartsWith('[')));
        Assert.All(new[] { "Snare Flea", "Thumper", "Statue", "Jester" }, enemy =>
            Assert.Equal(("1", "0"), (Value(settings, enemy, "Multiplier"), Value(settings, enemy, "Addition"))));
        Assert.Equal(("0.5", "0"), (Value(settings, "Pest", "Multiplier"), Value(settings, "Pest", "Addition")));

        world.manager.LoadNewLevel(0, world.experimentation);
        int Rarity(string enemy) => world.experimentation.Enemies.Single(each => each.enemyType.enemyName == enemy).rarity;
        // After one load, with Pest at multiplier 0.5 and Statue at multiplier 1, Pest's rarity is
        // expected at 12 and Statue's at 10.
        Assert.Equal((12, 10), (Rarity("Pest"), Rarity("Statue")));
        // A second load must leave Pest at 12, so the scaling does not compound across loads.
        world.manager.LoadNewLevel(0, world.experimentation);
        Assert.Equal(12, Rarity("Pest"));
    }
}

public class TerminalColorsTests : GameTest
{
    /// <summary>
    /// The mixed-case TMagenta row expects the colour word to match regardless of case.
    /// </summary>
    [Theory]
    [InlineData("tgreen", "green")]
    [InlineData("tred", "red")]
    [InlineData("tblue", "blue")]
    [InlineData("twhite", "white")]
    [InlineData("TMagenta", "magenta")]
    [InlineData("tcyan", "cyan")]
    [InlineData("tyellow", "yellow")]
    public void ColourWordRecoloursTheTerminalAndConfirms(string sentence, string colourName)
    {
        var world = new World();
        // Reads the static UnityEngine.Color property by name, so each colourName must spell a
        // property exactly, in lower case.
        var colour = (Color)typeof(Color).GetProperty(colourName).GetValue(null);
        TerminalNode node = world.Type(sentence);
        Assert.Equal(("Executed loop and set to " + colour, true), (node.displayText, node.clearPreviousText));
        Assert.All(world.terminalTexts, text => Assert.Equal(colour, text.color));
        // The header is expected yellow whatever colour was chosen.
        Assert.Equal((colour, Color.yellow), (world.terminalLight.color, world.header.color));
    }

    [Fact]
    public void OtherSentencesAndNamesLeaveTheTerminalAsItWas()
    {
        var world = new World();
        Assert.Equal("[moons] is not a command.", world.Type("moons").displayText);
        Assert.Equal("Uhh, color no exist :(", TerminalColors.TerminalColors.SetTerminalColor("purple"));
        Assert.Equal((Color.white, Color.white), (world.terminalTexts[0].color, world.terminalLight.color));
        TerminalColors.TerminalColors.SetTerminalColor("cyan");
        Assert.Equal(Color.cyan, world.terminalLight.color);
    }
}
