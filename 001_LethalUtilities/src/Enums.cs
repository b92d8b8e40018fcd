using System.Runtime.Serialization.Json;
using UnityEngine;
using GameNetcodeStuff;

namespace LethalUtilities
{
    public enum UponDeathShipLoses: int
    {
        Nothing = 0,
        ScrapOnly = 1
    }

    public enum DoorInSpace : int
    {
        DoesNothing = 0,
        OpenWithBarrier = 1
    }

    public enum MonsterAggression : int
    {
        Hostile = 0,
        OnlyVerbal = 1,  
        NonHostile = 2
    }

    public enum ItemsOnTPOptions : int
    {
        /// <summary>
        /// Option 0 uses the game's normal drop.
        /// </summary>
        Drop = 0,                // drops items    
        DropExceptGear = 1,      // drops items except gear/tools like the ladder, bbox, flashlight, radar, shovel, key      
        /// <summary>
        /// Keeps both the gear list and the item being held.
        /// </summary>
        DropExceptGearAndHeldItem = 2,       // does as 1. but never drops held items
        DropExceptHeldItem = 3,      // drops items but never drops held items       
        /// <summary>
        /// Skips the drop entirely, so nothing leaves the inventory.
        /// </summary>
        DontDrop = 4             // keeps all items and gear  
    }

    /// <summary>
    /// The numbers follow the game's level order, where CompanyBuilding is 3, between Vow and
    /// March. None (-1) stands for no level.
    /// </summary>
    public enum MapLevel : int
    {
        None = -1,
        Level1Experimentation = 0,
        Level2Assurance = 1,
        Level3Vow = 2,
        CompanyBuilding = 3,
        Level4March = 4,
        Level5Rend = 5,
        Level6Dine = 6,
        Level7Offense = 7,
        Level8Titan = 8
    }

    public enum UsernameFilter : int
    {
        Default = 0,
        Nothing = 1
    }
}
