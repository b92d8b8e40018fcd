/*
 * Calls the game's methods in a fixed order on one built World and prints the state each call
 * leaves, so the output shows where the loaded plug-ins changed it. Loading comes first. The
 * chainloader creates each plug-in and calls its Awake, where Pest Control applies its patches.
 * Only then does the World constructor run the game's own Awake and Start calls. Later steps share
 * the single player, whose movement flags, place flags and item slots earlier steps set, clear or
 * replace, so moving a step can change what the next one prints.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using BepInEx;
using BepInEx.Bootstrap;
using GameNetcodeStuff;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// The host's part: the current folder is the game's folder, so the settings are the files in its
/// BepInEx/config. The chainloader starts the three plug-ins, then one round is played in the
/// game's order, calling each game method that a patch names, with one line a job. Each line of
/// standard input is typed at the terminal. Arguments: the moon (Titan or Experimentation) and
/// the weather (None, Rainy, ...).
/// </summary>
public static class Program
{
    public static readonly Assembly[] Plugins =
    {
        typeof(LethalUtilities.UtilsMod).Assembly, typeof(PestControl.Plugin).Assembly, typeof(TerminalColors.TerminalColors).Assembly,
    };

    public static void Main(string[] args)
    {
        // This must come before PlayRound, because patches applied later would miss the Awake and
        // Start calls made while the World is built.
        Chainloader.Start(Plugins);
        // A missing argument falls back to Titan or None. Enum.Parse is case-sensitive and also
        // accepts numbers, so "Rainy" and "2" both give Rainy, while "rainy" throws
        // ArgumentException.
        PlayRound(args.ElementAtOrDefault(0) ?? "Titan", Enum.Parse<LevelWeatherType>(args.ElementAtOrDefault(1) ?? "None"), Console.In);
    }

    private static void PlayRound(string moonName, LevelWeatherType weather, TextReader terminalInput)
    {
        var world = new World();
        PlayerControllerB player = world.player;
        Console.WriteLine($"boot screen shown: {world.boot.bootUpScreenShown}");
        Console.WriteLine($"ship item capacity: {world.round.maxShipItemCapacity}");
        // A file left by an earlier run also gives true. A fresh file appears only when a
        // ConfigFile saves, on creation or on a Bind.
        Console.WriteLine($"terminal started, PestControl.cfg written: {File.Exists(Path.Combine(Paths.ConfigPath, "PestControl.cfg"))}");
        for (string sentence; (sentence = terminalInput.ReadLine()) != null;)
        {
            // Each call appends to the same screen text, and textAdded makes the parser take only
            // this sentence from it.
            TerminalNode node = world.Type(sentence);
            Console.WriteLine($"terminal \"{sentence}\": \"{node.displayText}\", text {world.terminalTexts[0].color}, light {world.terminalLight.color}, header {world.header.color}");
        }

        // Moons are matched by exact, case-sensitive name. Any other name throws
        // InvalidOperationException here, after the terminal input is used up.
        SelectableLevel moon = world.round.levels.First(level => level.name == moonName);
        moon.currentWeather = weather;
        // Taken before LoadNewLevel, whose stub only records the moon, so any difference after the
        // arrow comes from a patch; for Titan it reads "Snare Flea 40, Jester 30, Pest 25".
        string rarities = Rarities(moon);
        world.manager.LoadNewLevel(0, moon);
        Console.WriteLine($"landing on {moon.name} in {weather} weather, rarities: {rarities} -> {Rarities(moon)}");
        Console.WriteLine($"spawn: power {moon.maxEnemyPowerCount}/{moon.maxOutsideEnemyPowerCount}/{moon.maxDaytimeEnemyPowerCount}, probability ranges {moon.spawnProbabilityRange}/{moon.daytimeEnemiesProbabilityRange}, arrival {moon.timeToArrive}, offset {moon.OffsetFromGlobalTime}, batches every {world.manager.hourTimeBetweenEnemySpawnBatches} h, at least {world.manager.minEnemiesToSpawn} inside and {world.manager.minOutsideEnemiesToSpawn} outside");
        world.manager.GenerateNewFloor();
        Console.WriteLine($"map size multiplier: {world.manager.mapSizeMultiplier}");
        world.manager.SpawnScrapInLevel();
        Console.WriteLine($"scrap: {moon.minScrap}-{moon.maxScrap} items worth {moon.minTotalScrapValue}-{moon.maxTotalScrapValue}, amount x{world.manager.scrapAmountMultiplier}, value x{world.manager.scrapValueMultiplier}; day speed {moon.DaySpeedMultiplier}, time speed {world.time.globalTimeSpeedMultiplier}");

        // SetClock adds the 6 AM start: 0.25 of 18 hours is 270 minutes, 630 in all, shown as
        // "10:30 AM". 0.75 gives 1170 minutes, hour 19 mod 12, shown as "7:30 PM".
        world.hud.SetClock(0.25f, 18f);
        string morning = world.hud.clockNumber.text;
        world.hud.SetClock(0.75f, 18f);
        // The three ClockShown calls run left to right, and each rewrites the player's place
        // flags. The player is left marked inside the building and out of the ship for the steps
        // below.
        Console.WriteLine($"clock: {morning}, {world.hud.clockNumber.text}; shown in ship {ClockShown(world, true, false)}, outside {ClockShown(world, false, false)}, in building {ClockShown(world, false, true)}");

        // One Update must run first because it sets sprintMultiplier; unpatched, walking gives 4.6
        // times 1.
        player.isWalking = true;
        player.Update();
        float walking = player.movementSpeed * player.sprintMultiplier;
        // Each sprinting frame in the stub takes 0.1 / sprintTime = 0.01 from the meter. Five
        // frames go from 1 to about 0.95, and speed becomes 4.6 times 2.25 = 10.35.
        player.isSprinting = true;
        float meter = player.sprintMeter;
        for (int frame = 0; frame < 5; frame++)
            player.Update();
        Console.WriteLine($"walking speed {walking}, sprinting speed {player.movementSpeed * player.sprintMultiplier}, sprint meter {meter} -> {player.sprintMeter}");
        // isSprinting is still true, so this ladder frame drains the meter once more, to about
        // 0.94, unless a patch stops it.
        player.isClimbingLadder = true;
        meter = player.sprintMeter;
        player.Update();
        Console.WriteLine($"ladder: climb speed {player.climbSpeed}, sprint meter {meter} -> {player.sprintMeter}");
        player.isClimbingLadder = player.isSprinting = player.isWalking = false;
        player.isFalling = true;
        int health = player.health;
        // The gravity timer gains 0.25 a frame and reaches 1 on the fourth frame, so the stub
        // takes 20 health once: 100 to 80.
        for (int frame = 0; frame < 4; frame++)
            player.Update();
        player.isFalling = false;
        Console.WriteLine($"falling: health {health} -> {player.health}");

        Console.WriteLine($"batteries needed: pro flashlight {world.proFlashlight.itemProperties.requiresBattery}, walkie-talkie {world.walkie.itemProperties.requiresBattery}, boombox {world.boombox.itemProperties.requiresBattery}");
        world.sprayCan.isSpraying = true;
        for (int frame = 0; frame < 5; frame++)
            world.sprayCan.LateUpdate();
        Console.WriteLine($"spray can after spraying: tank {world.sprayCan.sprayCanTank}, shake {world.sprayCan.sprayCanShakeMeter}, interval {world.sprayCan.sprayIntervalSpeed}, decals {world.sprayCan.maxSprayPaintDecals}");
        // ItemActivate starts the music and the stub's PocketItem stops it, so pocketedPlaying is
        // false unless a patch keeps it on.
        world.boombox.ItemActivate(true);
        world.boombox.PocketItem();
        bool pocketedPlaying = world.boombox.isPlayingMusic;
        // Dropping also empties the boombox's slot, index 2, which the scrap takes below.
        player.SetObjectAsNoLongerHeld(world.boombox);
        Console.WriteLine($"boombox playing: pocketed {pocketedPlaying}, dropped {world.boombox.isPlayingMusic}");
        world.Hold(world.key);
        string locks = $"{world.door.isLocked}";
        // At most two uses. The loop ends early once the key has left the slots, as after a use
        // that unlocks the door and despawns the key.
        for (int use = 0; use < 2 && player.ItemSlots.Contains(world.key); use++)
        {
            world.key.ItemActivate(true);
            locks += $" -> {world.door.isLocked}";
        }
        Console.WriteLine($"key on the door, locked: {locks}; key kept {player.ItemSlots.Contains(world.key)}");

        world.Hold(world.proFlashlight);
        player.ItemSlots[2] = world.scrap;
        GrabbableObject[] carried = (GrabbableObject[])player.ItemSlots.Clone();
        world.teleporter.PressTeleportButton(player, Vector3.zero);
        Console.WriteLine($"teleport (cooldown {world.teleporter.cooldownAmount} s): {Slots(carried)} -> {Slots(player.ItemSlots)}");
        // The first teleport emptied the slots, so they are restored and the inverse teleporter
        // starts from the same items.
        player.ItemSlots = (GrabbableObject[])carried.Clone();
        world.inverseTeleporter.PressTeleportButton(player, new Vector3(0f, -100f, 0f));
        Console.WriteLine($"inverse teleport (cooldown {world.inverseTeleporter.cooldownAmount} s): {Slots(carried)} -> {Slots(player.ItemSlots)}, inside the building {player.isInsideFactory}");

        Console.WriteLine($"company desk: waits {world.desk.grabObjectsWaitTime} s");
        // Patience falls 3, 2, 1, 0 across the three frames, so the stub attacks once and resets
        // patience to 3.
        for (int frame = 0; frame < 3; frame++)
            world.desk.Update();
        Console.WriteLine($"desk after 3 frames: attacks {world.desk.attacks}, patience {world.desk.patienceLevel}, door open {world.desk.doorOpen}, noise {world.desk.lastNoise}");
        world.time.SetBuyingRateForDay();
        Console.WriteLine($"bell cooldown {world.bell.cooldownTime} s, buying rate {world.round.companyBuyingRate}");

        int value = world.apparatus.scrapValue;
        world.apparatus.DisconnectFromMachinery();
        Console.WriteLine($"apparatus value: {value} -> {world.apparatus.scrapValue}");

        world.shipDoor.buttonsEnabled = false;
        world.shipDoor.PlayDoorAnimation(false);
        Console.WriteLine($"ship door in space: buttons on {world.shipDoor.buttonsEnabled}, open {world.shipDoor.doorsOpen}");

        const string name = "Dr. Lethal, Jr.!";
        Console.WriteLine($"name \"{name}\": {player.NoPunctuation(name)} / {world.network.NoPunctuation(name)} / {world.round.NoPunctuation(name)}");

        // Counts the axle and the apparatus, the only items World marks as scrap.
        int scrap = Object.FindObjectsOfType<GrabbableObject>().Count(item => item.itemProperties.isScrap);
        // The stub despawns scrap only when everyone died, so this flag has to be set before the
        // call.
        world.round.allPlayersDead = true;
        world.manager.DespawnPropsAtEndOfRound();
        Console.WriteLine($"end of round, everyone dead: scrap {scrap} -> {Object.FindObjectsOfType<GrabbableObject>().Count(item => item.itemProperties.isScrap)}");
    }

    private static string Rarities(SelectableLevel moon) =>
        string.Join(", ", moon.Enemies.Select(enemy => $"{enemy.enemyType.enemyName} {enemy.rarity}"));

    /// <summary>
    /// Unity's bool conversion treats a destroyed object as false, so the despawned key prints as
    /// empty, like a null slot.
    /// </summary>
    private static string Slots(GrabbableObject[] slots) => string.Join(", ", slots.Select(item => item ? item.name : "empty"));

    /// <summary>
    /// Leaves the player's place flags changed. The stub shows the clock only when the player is
    /// neither in the ship nor in the building.
    /// </summary>
    private static bool ClockShown(World world, bool inShip, bool inBuilding)
    {
        world.player.isInHangarShipRoom = inShip;
        world.player.isInsideFactory = inBuilding;
        world.time.SetInsideLightingDimness();
        return world.hud.clockVisible;
    }
}
