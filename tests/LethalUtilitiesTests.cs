using System.Linq;
using LethalUtilities;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class GeneralRoundAndCompanyTests : GameTest
{
    [Fact]
    public void ShipCapacityFollowsSaveItemCountAndTheBootScreenIsSkipped()
    {
        // The setting is made before the World is built, because the capacity of 60 is expected
        // straight after construction with no further call.
        Set(UtilsMod.GeneralConfig, "General Settings", "SaveItemCount", 60);
        var world = new World();
        Assert.Equal(60, world.round.maxShipItemCapacity);
        Assert.False(world.boot.bootUpScreenShown);
    }

    [Theory]
    [InlineData(UponDeathShipLoses.Nothing, 2)]
    [InlineData(UponDeathShipLoses.ScrapOnly, 0)]
    public void ScrapStaysWhenEveryoneDiesOnlyWithLoseUponDeathNothing(UponDeathShipLoses loses, int scrapLeft)
    {
        Set(UtilsMod.RoundConfig, "Round Settings", "LoseUponDeath", loses);
        var world = new World();
        world.round.allPlayersDead = true;
        // With every player dead, the end-of-round despawn decides what stays: 2 scrap items under
        // Nothing and none under ScrapOnly, and allPlayersDead is expected to stay true.
        world.manager.DespawnPropsAtEndOfRound();
        Assert.Equal(scrapLeft, Object.FindObjectsOfType<GrabbableObject>().Count(item => item.itemProperties.isScrap));
        Assert.True(world.round.allPlayersDead);
    }

    [Fact]
    public void DeskWaitTimeBellCooldownAndFullBuyingRate()
    {
        Set(UtilsMod.CompanyConfig, "Company Settings", "GrabObjectsWaitTime", 3f);
        Set(UtilsMod.CompanyConfig, "Company Settings", "BellCooldown", 5f);
        Set(UtilsMod.CompanyConfig, "Company Settings", "AlwaysFullBuyingRate", true);
        var world = new World();
        Assert.Equal(3f, world.desk.grabObjectsWaitTime);
        // Both the bell's cooldownTime and its running currentCooldownValue are expected to take
        // the 5 seconds.
        Assert.Equal((5f, 5f), (world.bell.cooldownTime, world.bell.currentCooldownValue));
        // The lever is built by hand after the world, so only its own Start runs; its cooldown of
        // 0.5 is expected to be left as it was.
        var lever = new GameObject("StartGameLever").AddComponent<InteractTrigger>();
        lever.cooldownTime = 0.5f;
        lever.Start();
        Assert.Equal(0.5f, lever.cooldownTime);
        // With AlwaysFullBuyingRate, the day's buying rate is expected to be 1.
        world.time.SetBuyingRateForDay();
        Assert.Equal(1f, world.round.companyBuyingRate);
    }

    [Fact]
    public void OnlyVerbalDeskWarnsInsteadOfAttacking()
    {
        Set(UtilsMod.CompanyConfig, "Company Settings", "SetMonsterAggression", MonsterAggression.OnlyVerbal);
        var world = new World();
        // Three desk frames under OnlyVerbal are expected to give no attack, patience 6, an open
        // door and last noise 2.
        for (int frame = 0; frame < 3; frame++)
            world.desk.Update();
        Assert.Equal((0, 6f, true, 2), (world.desk.attacks, world.desk.patienceLevel, world.desk.doorOpen, world.desk.lastNoise));
    }

    [Fact]
    public void NonHostileDeskKeepsItsPatienceAtThree()
    {
        Set(UtilsMod.CompanyConfig, "Company Settings", "SetMonsterAggression", MonsterAggression.NonHostile);
        var world = new World();
        // Five frames under NonHostile are expected to leave patience at 3 with no attack.
        for (int frame = 0; frame < 5; frame++)
            world.desk.Update();
        Assert.Equal((0, 3f), (world.desk.attacks, world.desk.patienceLevel));
    }
}

public class HUDAndCharacterTests : GameTest
{
    [Theory]
    [InlineData(ClockType.Display24Hour, "6:00", "19:30")]
    [InlineData(ClockType.DisplayMilitary, "600", "1930")]
    [InlineData(ClockType.Display12Hour, "6:00 AM", "7:30 PM")]
    public void ClockShowsTheChosenFormat(ClockType clock, string morning, string evening)
    {
        Set(UtilsMod.HUDConfig, "Clock Settings", "TimeDisplay", clock);
        var world = new World();
        // Over an 18-hour day, 0 reads as 6:00, and 0.75 gives 0.75 × 18 = 13.5 hours later, so
        // 19:30, 1930 or 7:30 PM by format.
        world.hud.SetClock(0f, 18f);
        Assert.Equal(morning, world.hud.clockNumber.text);
        world.hud.SetClock(0.75f, 18f);
        Assert.Equal(evening, world.hud.clockNumber.text);
    }

    [Fact]
    public void ClockShowsInTheShipAndBuildingButNotOutsideWhenSoSet()
    {
        Set(UtilsMod.HUDConfig, "Clock Settings", "ViewClockInShip", true);
        Set(UtilsMod.HUDConfig, "Clock Settings", "ViewClockOutside", false);
        Set(UtilsMod.HUDConfig, "Clock Settings", "ViewClockInBuilding", true);
        var world = new World();
        // Shown places the player, lets SetInsideLightingDimness decide whether the clock is
        // shown, and reads the result back.
        bool Shown(bool inShip, bool inBuilding)
        {
            (world.player.isInHangarShipRoom, world.player.isInsideFactory) = (inShip, inBuilding);
            world.time.SetInsideLightingDimness();
            return world.hud.clockVisible;
        }
        // In the ship, outside and in the building, the clock is expected shown, hidden and shown,
        // as the three settings say.
        Assert.Equal((true, false, true), (Shown(true, false), Shown(false, false), Shown(false, true)));
        // A dead player is expected to see the clock even outside, where the settings would hide
        // it.
        world.player.isPlayerDead = true;
        Assert.True(Shown(false, false));
    }

    [Fact]
    public void InfiniteStaminaAndNoFallDamage()
    {
        Set(UtilsMod.CharacterConfig, "Character Settings", "InfStamina", true);
        Set(UtilsMod.CharacterConfig, "Character Settings", "FallDamage", false);
        var world = new World();
        // Sprinting and falling together for eight frames, the meter is expected to stay full at 1
        // and health at 100.
        world.player.isSprinting = world.player.isFalling = true;
        for (int frame = 0; frame < 8; frame++)
            world.player.Update();
        Assert.Equal((1f, 100), (world.player.sprintMeter, world.player.health));
    }

    [Fact]
    public void WalkSpeedAndSprintMultiplier()
    {
        Set(UtilsMod.CharacterConfig, "Movement Settings", "ApplyMovementModifiers", true);
        Set(UtilsMod.CharacterConfig, "Movement Settings", "WalkSpeed", 5f);
        Set(UtilsMod.CharacterConfig, "Movement Settings", "SprintMultiplier", 3f);
        var world = new World();
        world.player.isWalking = true;
        world.player.Update();
        // The speed checked is movementSpeed × sprintMultiplier: walking gives WalkSpeed 5, and
        // sprinting gives 5 × 3 = 15. Three decimals leave room for float rounding.
        Assert.Equal(5f, world.player.movementSpeed * world.player.sprintMultiplier, 3);
        world.player.isSprinting = true;
        world.player.Update();
        Assert.Equal(15f, world.player.movementSpeed * world.player.sprintMultiplier, 3);
    }

    [Fact]
    public void LadderClimbSpeedAndFastClimbDrain()
    {
        Set(UtilsMod.CharacterConfig, "Movement Settings", "ApplyMovementModifiers", true);
        Set(UtilsMod.CharacterConfig, "Movement Settings", "ClimbSpeed", 6f);
        Set(UtilsMod.CharacterConfig, "Movement Settings", "FastClimbMultiplier", 2f);
        Set(UtilsMod.CharacterConfig, "Movement Settings", "FastClimbTime", 20f);
        var world = new World();
        world.player.isClimbingLadder = true;
        world.player.Update();
        // On a ladder without sprinting, climbSpeed is ClimbSpeed itself, 6.
        Assert.Equal(6f, world.player.climbSpeed);
        world.player.isSprinting = true;
        world.player.Update();
        // Sprinting on the ladder gives 6 × 2 = 12.
        Assert.Equal(12f, world.player.climbSpeed);
        // One fast-climb frame with FastClimbTime 20 is expected to drain the meter from 1 to
        // 0.995.
        Assert.Equal(0.995f, world.player.sprintMeter, 4);
    }
}

public class TeleportAndGearTests : GameTest
{
    [Fact]
    public void TeleporterCooldowns()
    {
        Set(UtilsMod.TeleportConfig, "TP Settings", "CooldownTP", 5);
        Set(UtilsMod.TeleportConfig, "TP Settings", "CooldownInverseTP", 100);
        var world = new World();
        // The whole-number settings come out as floats in both cooldownAmount and cooldownTime of
        // each teleporter.
        Assert.Equal((5f, 5f), (world.teleporter.cooldownAmount, world.teleporter.cooldownTime));
        Assert.Equal((100f, 100f), (world.inverseTeleporter.cooldownAmount, world.inverseTeleporter.cooldownTime));
    }

    [Theory]
    [InlineData(ItemsOnTPOptions.Drop, "empty, empty, empty, empty")]
    [InlineData(ItemsOnTPOptions.DropExceptGear, "Pro-flashlight, Shovel, empty, Key")]
    [InlineData(ItemsOnTPOptions.DropExceptGearAndHeldItem, "Pro-flashlight, Shovel, Large axle, Key")]
    [InlineData(ItemsOnTPOptions.DropExceptHeldItem, "empty, empty, Large axle, empty")]
    [InlineData(ItemsOnTPOptions.DontDrop, "Pro-flashlight, Shovel, Large axle, Key")]
    public void TeleportKeepsTheItemsThatItsOptionKeeps(ItemsOnTPOptions option, string slots)
    {
        // The expected slots read Pro-flashlight, Shovel, Large axle, Key. The gear sits in slots
        // 0, 1 and 3, and each option keeps gear, the held axle, both or neither.
        Set(UtilsMod.TeleportConfig, "TP Settings", "ItemsOnTP", option);
        var world = new World();
        // The scrap is put in the third slot and held, so the held item and the gear can be told
        // apart.
        world.player.ItemSlots[2] = world.scrap;
        world.Hold(world.scrap);
        world.teleporter.PressTeleportButton(world.player, Vector3.zero);
        Assert.Equal(slots, Slots(world.player.ItemSlots));
    }

    [Fact]
    public void InverseTeleportOfALivingPlayerFollowsItsOwnOption()
    {
        Set(UtilsMod.TeleportConfig, "TP Settings", "ItemsOnInverseTP", ItemsOnTPOptions.DropExceptHeldItem);
        var world = new World();
        // A copy of the slots is kept so the second press starts from the same items after the
        // first press has dropped some.
        GrabbableObject[] carried = (GrabbableObject[])world.player.ItemSlots.Clone();
        // A target at y -100 is expected to put the living player inside the building and out of
        // the ship, at that height, with shipTeleporterId -1, keeping only the held
        // Pro-flashlight.
        world.inverseTeleporter.PressTeleportButton(world.player, new Vector3(0f, -100f, 0f));
        Assert.Equal("Pro-flashlight, empty, empty, empty", Slots(world.player.ItemSlots));
        Assert.Equal((true, false, -100f, -1), (world.player.isInsideFactory, world.player.isInHangarShipRoom, world.player.transform.position.y, world.player.shipTeleporterId));

        world.player.ItemSlots = carried;
        // A dead player is expected to lose every item, whatever ItemsOnInverseTP says.
        world.player.isPlayerDead = true;
        world.inverseTeleporter.PressTeleportButton(world.player, Vector3.zero);
        Assert.Equal("empty, empty, empty, empty", Slots(world.player.ItemSlots));
    }

    [Fact]
    public void InfiniteBatteriesWithTheProFlashlightOnItsOwnSetting()
    {
        Set(UtilsMod.GearConfig, "Flashlight Settings", "InfFlashlight", true);
        Set(UtilsMod.GearConfig, "Walkie Talkie Settings", "InfWalkie", true);
        Set(UtilsMod.GearConfig, "Boombox Settings", "InfBoombox", true);
        var world = new World();
        // At first only the walkie and the boombox stop needing a battery, while the
        // pro-flashlight still needs one.
        Assert.Equal((true, false, false), (world.proFlashlight.itemProperties.requiresBattery, world.walkie.itemProperties.requiresBattery, world.boombox.itemProperties.requiresBattery));
        world.proFlashlight.itemProperties.itemId = 0;
        // With itemId set to 0 and Start run again, the pro-flashlight is expected to stop needing
        // a battery as well.
        world.proFlashlight.Start();
        Assert.False(world.proFlashlight.itemProperties.requiresBattery);
    }

    [Fact]
    public void InfinitePaintWithoutShakingAtTheSetSpeedAndDecals()
    {
        Set(UtilsMod.GearConfig, "Spray Paint Settings", "InfPaint", true);
        Set(UtilsMod.GearConfig, "Spray Paint Settings", "RequireShaking", false);
        Set(UtilsMod.GearConfig, "Spray Paint Settings", "PaintSpeed", 0.5f);
        Set(UtilsMod.GearConfig, "Spray Paint Settings", "MaxPaintDecals", 10);
        var world = new World();
        world.sprayCan.isSpraying = true;
        // One LateUpdate while spraying is expected to leave tank and shake meter full and to
        // apply the speed and decal limit.
        world.sprayCan.LateUpdate();
        Assert.Equal((1f, 1f, 0.5f, 10), (world.sprayCan.sprayCanTank, world.sprayCan.sprayCanShakeMeter, world.sprayCan.sprayIntervalSpeed, world.sprayCan.maxSprayPaintDecals));
    }

    [Fact]
    public void BoomboxPlaysOnWhenPocketedAndStopsWhenDropped()
    {
        Set(UtilsMod.GearConfig, "Boombox Settings", "PocketBoombox", true);
        Set(UtilsMod.GearConfig, "Boombox Settings", "GroundBoombox", false);
        var world = new World();
        // Turned on and then pocketed, the boombox keeps playing; dropped through the player, it
        // stops because GroundBoombox is false.
        world.boombox.ItemActivate(true);
        world.boombox.PocketItem();
        Assert.True(world.boombox.isPlayingMusic);
        world.player.SetObjectAsNoLongerHeld(world.boombox);
        Assert.False(world.boombox.isPlayingMusic);
    }

    [Theory]
    [InlineData(true, false, false, false)]
    [InlineData(true, true, false, true)]
    [InlineData(false, false, false, false)]
    [InlineData(false, false, true, true)]
    public void KeyTurnsTheDoorInFrontAndIsKeptPerReusableKeys(bool locked, bool reusableUnlockKeys, bool reusableLockKeys, bool kept)
    {
        Set(UtilsMod.GearConfig, "Key Settings", "KeysCanLockDoors", true);
        Set(UtilsMod.GearConfig, "Key Settings", "ReusableUnlockKeys", reusableUnlockKeys);
        Set(UtilsMod.GearConfig, "Key Settings", "ReusableLockKeys", reusableLockKeys);
        var world = new World();
        world.door.isLocked = locked;
        world.Hold(world.key);
        // Using the held key is expected to flip the lock of the door in front of the player.
        world.key.ItemActivate(true);
        Assert.Equal(!locked, world.door.isLocked);
        Assert.Equal(kept, world.player.ItemSlots.Contains(world.key));
    }
}

public class MultiplierSpawnShipAndLobbyTests : GameTest
{
    [Fact]
    public void MapSizeMultipliesGlobalMoonAndWeatherWithAFloorOfOne()
    {
        Set(UtilsMod.MapConfig, "Active Settings", "MapModifiersEnabled", true);
        Set(UtilsMod.MapConfig, "Global Map Settings", "MapScalar", 2f);
        Set(UtilsMod.MapConfig, "Titan Map Settings", "MapScalar", 1.5f);
        Set(UtilsMod.WeatherConfig, "Active Settings", "MapModifiersEnabled", true);
        Set(UtilsMod.WeatherConfig, "Rainy Map Settings", "MapScalar", 0.5f);
        var world = new World();
        world.titan.currentWeather = LevelWeatherType.Rainy;
        // Global 2 × Titan 1.5 × Rainy 0.5 gives 1.5.
        world.manager.LoadNewLevel(0, world.titan);
        world.manager.GenerateNewFloor();
        Assert.Equal(1.5f, world.manager.mapSizeMultiplier);
        // Set after the world exists, the new global scalar is read by the next GenerateNewFloor:
        // 0.5 × 1.5 × 0.5 = 0.375, raised to the floor of 1.
        Set(UtilsMod.MapConfig, "Global Map Settings", "MapScalar", 0.5f);
        world.manager.GenerateNewFloor();
        Assert.Equal(1f, world.manager.mapSizeMultiplier);
    }

    [Fact]
    public void ScrapCountsAmountValueAndApparatusFromGlobalMoonAndWeather()
    {
        Set(UtilsMod.MapConfig, "Active Settings", "ScrapModifiersEnabled", true);
        Set(UtilsMod.WeatherConfig, "Active Settings", "ScrapModifiersEnabled", true);
        Set(UtilsMod.MapConfig, "Titan Scrap Settings", "MinScrapAmount", 30);
        Set(UtilsMod.MapConfig, "Global Map Settings", "ScrapAmountScalar", 2f);
        Set(UtilsMod.MapConfig, "Titan Scrap Settings", "ScrapAmountScalar", 1.5f);
        Set(UtilsMod.WeatherConfig, "Rainy Scrap Settings", "ScrapAmountScalar", 0.5f);
        Set(UtilsMod.MapConfig, "Global Map Settings", "ScrapValueScalar", 3f);
        var world = new World();
        world.titan.currentWeather = LevelWeatherType.Rainy;
        world.manager.LoadNewLevel(0, world.titan);
        world.manager.SpawnScrapInLevel();
        // The minimum is Titan's MinScrapAmount of 30. The amount multiplier is 2 × 1.5 × 0.5 =
        // 1.5, and the value multiplier is only the global 3.
        Assert.Equal((30, 38, 300, 700), (world.titan.minScrap, world.titan.maxScrap, world.titan.minTotalScrapValue, world.titan.maxTotalScrapValue));
        Assert.Equal((1.5f, 3f), (world.manager.scrapAmountMultiplier, world.manager.scrapValueMultiplier));
        // Under these scalars, disconnecting the apparatus is expected to set its value to 240.
        world.apparatus.DisconnectFromMachinery();
        Assert.Equal(240, world.apparatus.scrapValue);
    }

    [Fact]
    public void GlobalDayAndTimeSpeedScalarsMultiplyTheirOwnKind()
    {
        Set(UtilsMod.MapConfig, "Active Settings", "TimeModifiersEnabled", true);
        Set(UtilsMod.MapConfig, "Global Map Settings", "DayScalar", 0.5f);
        Set(UtilsMod.MapConfig, "Titan Time Settings", "DayScalar", 2f);
        var world = new World();
        world.manager.LoadNewLevel(0, world.titan);
        world.manager.SpawnScrapInLevel();
        // The day speed is global 0.5 × Titan 2 = 1, and the time speed stays at 1.
        Assert.Equal((1f, 1f), (world.titan.DaySpeedMultiplier, world.time.globalTimeSpeedMultiplier));
        Set(UtilsMod.MapConfig, "Global Map Settings", "DayScalar", 1f);
        Set(UtilsMod.MapConfig, "Global Map Settings", "TimeSpeedScalar", 3f);
        // Calling SpawnScrapInLevel again reads the changed values: day speed 1 × 2 = 2 and time
        // speed 3.
        world.manager.SpawnScrapInLevel();
        Assert.Equal((2f, 3f), (world.titan.DaySpeedMultiplier, world.time.globalTimeSpeedMultiplier));
    }

    [Fact]
    public void SpawnLimitsAndTimesComeFromTheMoonsSettings()
    {
        Set(UtilsMod.MapConfig, "Titan Spawn Settings", "MinEnemiesToSpawn", 2);
        Set(UtilsMod.MapConfig, "Titan Spawn Settings", "HourTimeBetweenEnemySpawnBatches", 3);
        Set(UtilsMod.MapConfig, "Titan Spawn Settings", "MaxInsideEnemyPower", 9);
        var world = new World();
        world.manager.LoadNewLevel(0, world.titan);
        // Only three spawn settings are set here, and the first three expected values follow them.
        Assert.Equal((2, 3, 0), (world.manager.minEnemiesToSpawn, world.manager.hourTimeBetweenEnemySpawnBatches, world.manager.minOutsideEnemiesToSpawn));
        Assert.Equal((9, 7, 20, 6f), (world.titan.maxEnemyPowerCount, world.titan.maxOutsideEnemyPowerCount, world.titan.maxDaytimeEnemyPowerCount, world.titan.timeToArrive));
    }

    [Fact]
    public void EnemiesOfOtherMoonsJoinAndTakeTheMoonsWeightTimesTheWeathers()
    {
        Set(UtilsMod.WeatherConfig, "Active Settings", "SpawnModifiersEnabled", true);
        Set(UtilsMod.MapConfig, "Titan Spawn Settings", "JesterSpawnWeight", 10);
        Set(UtilsMod.WeatherConfig, "Rainy Spawn Settings", "JesterMapSpawnMultiplier", 1.5f);
        Set(UtilsMod.WeatherConfig, "Rainy Spawn Settings", "JesterAddSpawnWeight", 3);
        var world = new World();
        world.titan.currentWeather = LevelWeatherType.Rainy;
        world.manager.LoadNewLevel(0, world.titan);
        // The rainy Jester gets Titan's 10 × 1.5 + 3 = 18. The Pest's 12 comes after the
        // Multiplier of 0.5 that PestControl.cfg was given at start-up.
        Assert.Equal("Snare Flea 54, Jester 18, Pest 12, Thumper 54", Rarities(world.titan));
        world.titan.currentWeather = LevelWeatherType.None;
        world.manager.LoadNewLevel(0, world.titan);
        // Without weather, the Jester keeps Titan's 10 and the others stay as they were.
        Assert.Equal("Snare Flea 54, Jester 10, Pest 12, Thumper 54", Rarities(world.titan));
    }

    [Fact]
    public void ShipDoorButtonsStayOnInSpace()
    {
        Set(UtilsMod.ShipConfig, "Ship Settings", "DoorInSpace", DoorInSpace.OpenWithBarrier);
        var world = new World();
        world.shipDoor.buttonsEnabled = false;
        // The buttons start off, yet after the closing animation with OpenWithBarrier they are
        // expected on and the doors open.
        world.shipDoor.PlayDoorAnimation(false);
        Assert.Equal((true, true), (world.shipDoor.buttonsEnabled, world.shipDoor.doorsOpen));
    }

    [Fact]
    public void NamesKeepTheirPunctuationWithUsernameFilterNothing()
    {
        Set(UtilsMod.LobbyConfig, "Lobby Settings", "UsernameFiltering", UsernameFilter.Nothing);
        var world = new World();
        const string name = "Dr. Lethal!";
        // Each of the three NoPunctuation methods is expected to return the name with its period
        // and exclamation mark.
        Assert.Equal(new[] { name, name, name }, new[] { world.player.NoPunctuation(name), world.network.NoPunctuation(name), world.round.NoPunctuation(name) });
    }
}
