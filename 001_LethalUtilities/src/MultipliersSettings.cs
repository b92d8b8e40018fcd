/*
 * Has no members; the multipliers patch reads its settings from MapSettings and WeatherSettings.
 */
using BepInEx.Configuration;
using BepInEx.Logging;

namespace LethalUtilities;

internal class MultipliersSettings
{
}
