/*
 * Lists three clock display styles, stored as the integers 0 to 2.
 */
using UnityEngine;

using GameNetcodeStuff;

namespace LethalUtilities
{
    public enum ClockType : int
    {
        Display12Hour  = 0,
        Display24Hour  = 1,
        DisplayMilitary = 2,
    }
}
