/*
 * Adds typed terminal commands that recolor the ship's terminal. Awake registers the Harmony
 * postfix in TerminalPatches, which runs after the game parses each terminal sentence. The postfix
 * reads the text the player just typed and maps words such as tred or tcyan to a color name for
 * SetTerminalColor. That method looks up the terminal canvas and light by scene path, picks a
 * UnityEngine Color, and calls LoopAndSetTerminalColor to recolor the canvas text and the light.
 * The returned status string becomes the text of a new TerminalNode that replaces the game's parse
 * result.
 */
using BepInEx;
using HarmonyLib;
using TMPro;
using UnityEngine;
using BepInEx.Logging;
using BepInEx.Configuration;
using System;
using Unity.Collections.LowLevel.Unsafe;
using UnityEngine.UI;
using static Terminal;
using UnityEngine.SceneManagement;
using GameNetcodeStuff;

namespace TerminalColors
{
    [BepInPlugin("com.telnoria.TerminalColors", "Terminal Colors", "1.0.3")]
    public class TerminalColors : BaseUnityPlugin
    {
        public static ConfigEntry<string> color_cfg;
        public static ConfigEntry<float> ship_light_brightness;
        public static TextMeshProUGUI quota_txt;
        public static ManualLogSource log;
        /// <summary>
        /// Creates the shared log source before patching, because the patched method and both
        /// helpers write through log. PatchAll with TerminalPatches applies only the attributed
        /// methods declared in that class.
        /// </summary>
        private void Awake()
        {
            log = BepInEx.Logging.Logger.CreateLogSource("Terminal Colors");

            Harmony patcher = new Harmony("com.telnoria.TerminalColors");
            patcher.PatchAll(typeof(TerminalPatches));

            log.LogInfo($"Patched & Terminal Colors Plugin!");

        }
        /// <summary>
        /// Matches color against seven fixed lowercase names. Each match applies the color and
        /// returns a message containing the Color's RGBA values, so "red" yields Color.red, RGBA 1,
        /// 0, 0, 1. Any other name returns the fallback message and changes nothing.
        /// </summary>
        public static string SetTerminalColor(string color)
        {
            GameObject terminalObject = GameObject.Find("Environment/HangarShip/Terminal/Canvas/");
            if (terminalObject != null)
            {
                log.LogInfo("Found terminal canvas!");
            }
            // Passing true also collects text components on inactive child objects.
            TextMeshProUGUI[] terminalTextMeshes = terminalObject.GetComponentsInChildren<TextMeshProUGUI>(true);
            if (terminalTextMeshes != null) { log.LogInfo("Found text meshes!"); }
            Light terminalLight = GameObject.Find("Environment/HangarShip/Terminal/terminalLight").GetComponent<Light>();
            if (terminalLight != null) { log.LogInfo("Found terminal light!"); }
            // This green default is overwritten in every matching case, and the default branch
            // never uses it.
            Color col = Color.green; 
            switch (color)
            {
                case "green":
                    col = Color.green;
                    LoopAndSetTerminalColor(terminalTextMeshes, terminalLight, col);
                    log.LogInfo("Executed loop and set to " + col.ToString());
                    return "Executed loop and set to " + col.ToString();
                case "red":
                    col = Color.red;
                    LoopAndSetTerminalColor(terminalTextMeshes, terminalLight, col);
                    log.LogInfo("Executed loop and set to " + col.ToString());
                    return "Executed loop and set to " + col.ToString();
                case "blue":
                    col = Color.blue;
                    LoopAndSetTerminalColor(terminalTextMeshes, terminalLight, col);
                    log.LogInfo("Executed loop and set to " + col.ToString());
                    return "Executed loop and set to " + col.ToString();
                case "white":
                    col = Color.white;
                    LoopAndSetTerminalColor(terminalTextMeshes, terminalLight, col);
                    log.LogInfo("Executed loop and set to " + col.ToString());
                    return "Executed loop and set to " + col.ToString();
                case "magenta":
                    col = Color.magenta;
                    LoopAndSetTerminalColor(terminalTextMeshes, terminalLight, col);
                    log.LogInfo("Executed loop and set to " + col.ToString());
                    return "Executed loop and set to " + col.ToString();
                case "cyan":
                    col = Color.cyan;
                    LoopAndSetTerminalColor(terminalTextMeshes, terminalLight, col);
                    log.LogInfo("Executed loop and set to " + col.ToString());
                    return "Executed loop and set to " + col.ToString();
                case "yellow":
                    col = Color.yellow;
                    LoopAndSetTerminalColor(terminalTextMeshes, terminalLight, col);
                    log.LogInfo("Executed loop and set to " + col.ToString());
                    return "Executed loop and set to " + col.ToString();
                default:
                    break;
            }
            

            return "Uhh, color no exist :(";
        }

        /// <summary>
        /// Finds the terminal canvas again by its path and recolors every text component beneath
        /// it. The terminal light receives the same color.
        /// </summary>
        private static void LoopAndSetTerminalColor(TextMeshProUGUI[] tmeshes, Light tlight, Color c)
        {
            log.LogInfo("Executing LoopAndSet");

            GameObject terminalCanvas = GameObject.Find("Environment/HangarShip/Terminal/Canvas/");

            Canvas canvasComponent = terminalCanvas.GetComponent<Canvas>();
            // These canvas rendering settings are reapplied on every call, before any text is
            // recolored.
            canvasComponent.pixelPerfect = true;
            canvasComponent.referencePixelsPerUnit = 10;

            GameObject headerText = GameObject.Find("Environment/HangarShip/ShipModels2b/MonitorWall/Cube/Canvas (1)/MainContainer/HeaderText");
            TextMeshProUGUI headerComponent = headerText.GetComponent<TextMeshProUGUI>();
            // The monitor wall header is set to yellow whatever color c is.
            headerComponent.color = Color.yellow;
            

            // Passing true includes inactive children, so hidden terminal text is recolored as
            // well.
            TextMeshProUGUI[] allTmeshes = terminalCanvas.GetComponentsInChildren<TextMeshProUGUI>(true);
            log.LogInfo($"Found {allTmeshes.Length} TMPUGUI components under Terminal/Canvas");
            foreach (TextMeshProUGUI uiText in allTmeshes)
            {
                // Each text component is disabled, recolored and re-enabled. The light is set
                // inside the loop, so it keeps its old color if the canvas has no text components.
                uiText.enabled = false;
                uiText.color = c;
                tlight.color = c;
                uiText.enabled = true;
            }
        }
    }

    public static class TerminalPatches
    {

        /// <summary>
        /// Runs after Terminal.ParsePlayerSentence. __result is the node the game will display, so
        /// assigning it shows the color status instead.
        /// </summary>
        [HarmonyPatch(typeof(Terminal), "ParsePlayerSentence")]
        [HarmonyPostfix]
        private static void HandleTP(Terminal __instance, ref TerminalNode __result)
        {
            TerminalColors.log.LogInfo("Executing ParsePlayerSentence Patch");
            // Takes the last textAdded characters of the screen text as the player's input. For
            // screen text ending in "tred" with textAdded 4, text is "tred".
            string text = __instance.screenText.text.Substring(__instance.screenText.text.Length - __instance.textAdded);
            string verb = "No color set";
            TerminalColors.log.LogInfo("Detected ");
            // Matching ignores case because of ToLower. Unmatched input returns early and leaves
            // the game's own result untouched.
            switch (text.ToLower())
            {
                case "tgreen":
                    verb = TerminalColors.SetTerminalColor("green");
                    break;
                case "tred":
                    verb = TerminalColors.SetTerminalColor("red");
                    break;
                case "tblue":
                    verb = TerminalColors.SetTerminalColor("blue");
                    break;
                case "twhite":
                    verb = TerminalColors.SetTerminalColor("white");
                    break;
                case "tmagenta":
                    verb = TerminalColors.SetTerminalColor("magenta");
                    break;
                case "tcyan":
                    verb = TerminalColors.SetTerminalColor("cyan");
                    break;
                case "tyellow":
                    verb = TerminalColors.SetTerminalColor("yellow");
                    break;
                default:
                    return;
            }
            TerminalNode node = new TerminalNode();
            node.displayText = verb;
            // clearPreviousText makes the terminal show only the status message.
            node.clearPreviousText = true;

            __result = node;

        }
    }
}
