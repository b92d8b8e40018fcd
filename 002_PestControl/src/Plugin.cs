/*
 * On Awake, stores a log source in the static Log, then applies the Harmony patches that the Patch
 * class declares.
 */
using BepInEx;
using BepInEx.Logging;
using HarmonyLib;

namespace PestControl
{
    [BepInPlugin("PestControl", "Pest Control", "1.0.0")]
    public class Plugin : BaseUnityPlugin
    {
        public static ManualLogSource Log;

        private void Awake()
        {
            Log = BepInEx.Logging.Logger.CreateLogSource("Pest Control");

            new Harmony("PestControl").PatchAll(typeof(Patch));
        }
    }
}
