/*
 * Builds in code the object graph that Program drives. Before any lifecycle call, it wires the
 * references the stub methods later read, such as the clock text, the local player and the
 * player's camera. Every object exists before the Awake pass, which sets the static Instance
 * fields, and the Start pass comes after that pass, so a Start may rely on them. Afterwards, Hold
 * and Type are how Program changes the held item and submits terminal text. The private builders
 * each return a fresh object and keep no state.
 */
using System.Linq;
using GameNetcodeStuff;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The part of the game's world that the jobs touch, built in code where the game loads a scene:
/// the ship with its terminal, teleporters and bell, two moons, the company desk, the apparatus,
/// and one local player with its items in front of a locked door. Building it loads it as the game
/// does: every object's Awake runs, then its Start.
/// </summary>
public class World
{
    public readonly InitializeGame boot;
    public readonly StartOfRound round;
    public readonly RoundManager manager;
    public readonly TimeOfDay time;
    public readonly HUDManager hud;
    public readonly GameNetworkManager network;
    public readonly Terminal terminal;
    public readonly TextMeshProUGUI[] terminalTexts;
    public readonly Light terminalLight;
    public readonly TextMeshProUGUI header;
    public readonly HangarShipDoor shipDoor;
    public readonly ShipTeleporter teleporter;
    public readonly ShipTeleporter inverseTeleporter;
    public readonly InteractTrigger bell;
    public readonly SelectableLevel experimentation;
    public readonly SelectableLevel titan;
    public readonly DepositItemsDesk desk;
    public readonly LungProp apparatus;
    public readonly PlayerControllerB player;
    public readonly FlashlightItem proFlashlight;
    public readonly Shovel shovel;
    public readonly BoomboxItem boombox;
    public readonly KeyItem key;
    public readonly GrabbableObject scrap;
    public readonly WalkieTalkie walkie;
    public readonly SprayPaintItem sprayCan;
    public readonly DoorLock door;

    public World()
    {
        // Every object below is made in code; none is taken from the scene.
        SceneManager.LoadScene("SampleSceneRelay");

        GameObject systems = new GameObject("Systems");
        boot = systems.AddComponent<InitializeGame>();
        round = systems.AddComponent<StartOfRound>();
        manager = systems.AddComponent<RoundManager>();
        time = manager.timeScript = systems.AddComponent<TimeOfDay>();
        hud = systems.AddComponent<HUDManager>();
        // SetClock writes this text, so without it SetClock throws NullReferenceException.
        hud.clockNumber = Add(systems, "Clock").AddComponent<TextMeshProUGUI>();
        network = systems.AddComponent<GameNetworkManager>();

        // Both moons share these two EnemyType objects, so a change to one shows on both moons;
        // rarities belong to each moon's own list entries.
        EnemyType snareFlea = Enemy("Centipede", "Snare Flea", true);
        EnemyType pest = Enemy("Pest", "Pest", true);
        // Only the Statue's prefab lacks an EnemyAI component.
        experimentation = Moon("Experimentation", 0, (snareFlea, 50), (Enemy("Crawler", "Thumper", true), 30), (pest, 25), (Enemy("Statue", "Statue", false), 10));
        titan = Moon("Titan", 8, (snareFlea, 40), (Enemy("Jester", "Jester", true), 30), (pest, 25));
        round.levels = new[] { experimentation, titan };

        GameObject ship = Add(new GameObject("Environment"), "HangarShip");
        GameObject terminalObject = Add(ship, "Terminal");
        terminal = terminalObject.AddComponent<Terminal>();
        terminal.moonsCatalogueList = round.levels;
        GameObject canvas = Add(terminalObject, "Canvas");
        canvas.AddComponent<Canvas>();
        terminal.screenText = Add(canvas, "InputField").AddComponent<TMP_InputField>();
        GameObject scrollbar = Add(canvas, "Scrollbar");
        // Index 0 is the input field's text. Index 1 sits on the scrollbar, which the next line
        // deactivates.
        terminalTexts = new[] { Add(terminal.screenText.gameObject, "Text").AddComponent<TextMeshProUGUI>(), scrollbar.AddComponent<TextMeshProUGUI>() };
        scrollbar.SetActive(false);
        terminalLight = Add(terminalObject, "terminalLight").AddComponent<Light>();
        // Add makes one nested object per path segment, six here, and returns the innermost one,
        // HeaderText.
        header = Add(ship, "ShipModels2b/MonitorWall/Cube/Canvas (1)/MainContainer/HeaderText").AddComponent<TextMeshProUGUI>();

        shipDoor = Add(ship, "HangarDoor").AddComponent<HangarShipDoor>();
        // The cooldown goes into both cooldownAmount and cooldownTime: 10 s here and 210 s for the
        // inverse teleporter.
        teleporter = Teleporter(ship, "Teleporter", false, 10f);
        inverseTeleporter = Teleporter(ship, "InverseTeleporter", true, 210f);
        walkie = Item<WalkieTalkie>(ship, "Walkie-talkie", 7, true);
        sprayCan = Item<SprayPaintItem>(ship, "Spray paint", 8, false);
        scrap = Item<GrabbableObject>(ship, "Large axle", 9, false);
        scrap.itemProperties.isScrap = true;
        scrap.scrapValue = 40;

        GameObject company = new GameObject("CompanyBuilding");
        desk = Add(company, "DepositCounter").AddComponent<DepositItemsDesk>();
        bell = Add(company, "BellDinger").AddComponent<InteractTrigger>();
        bell.cooldownTime = 1f;

        GameObject factory = new GameObject("Factory");
        // With the axle, this is the only item marked as scrap, worth 80 against the axle's 40.
        apparatus = Item<LungProp>(factory, "Apparatus", 10, false);
        apparatus.itemProperties.isScrap = true;
        apparatus.scrapValue = 80;
        door = Add(factory, "SteelDoor").AddComponent<DoorLock>();
        // Two units along z from the origin, where the player's camera sits because none of its
        // parents is moved. This is within the 3-unit ray that KeyItem casts forward.
        door.transform.position = new Vector3(0f, 0f, 2f);
        door.isLocked = true;
        door.doorLockSFX = door.gameObject.AddComponent<AudioSource>();

        GameObject playerObject = Add(ship, "Player");
        // Also stored as the local player, which TimeOfDay.SetInsideLightingDimness reads.
        player = network.localPlayerController = playerObject.AddComponent<PlayerControllerB>();
        // Index 0 matches the default playerClientId of 0, which the inverse teleporter uses to
        // find this player.
        round.allPlayerScripts = new[] { player };
        player.gameplayCamera = Add(playerObject, "MainCamera").AddComponent<Camera>();
        player.beamOutParticle = playerObject.AddComponent<ParticleSystem>();
        player.movementAudio = playerObject.AddComponent<AudioSource>();
        player.isInHangarShipRoom = true;
        proFlashlight = Item<FlashlightItem>(playerObject, "Pro-flashlight", 1, true);
        shovel = Item<Shovel>(playerObject, "Shovel", 2, false);
        boombox = Item<BoomboxItem>(playerObject, "Boombox", 3, true);
        key = Item<KeyItem>(playerObject, "Key", 4, false);
        // Program relies on this order: the boombox is at index 2 and the key at index 3.
        player.ItemSlots = new GrabbableObject[] { proFlashlight, shovel, boombox, key };
        // KeyItem reaches the camera through playerHeldBy, so the key needs this link to work.
        foreach (GrabbableObject item in player.ItemSlots)
            item.playerHeldBy = player;
        Hold(proFlashlight);

        // Awake runs only on these objects. It fills the Instance fields that
        // DespawnPropsAtEndOfRound, SetBuyingRateForDay, SetInsideLightingDimness and the inverse
        // teleporter read.
        boot.Awake();
        round.Awake();
        manager.Awake();
        hud.Awake();
        network.Awake();
        teleporter.Awake();
        inverseTeleporter.Awake();

        terminal.Start();
        desk.Start();
        bell.Start();
        // Finds the ship's and factory's items as well as the carried ones, so all of them get
        // Start.
        foreach (GrabbableObject item in Object.FindObjectsOfType<GrabbableObject>())
            item.Start();
    }

    /// <summary>Switches the player's hand to a carried item; the others stay in their pockets.</summary>
    public void Hold(GrabbableObject item)
    {
        // An item not in the slots gives -1, and then every carried item ends up pocketed.
        player.currentItemSlot = System.Array.IndexOf(player.ItemSlots, item);
        // Skips empty slots and, through Unity's bool conversion, destroyed items.
        foreach (GrabbableObject carried in player.ItemSlots.Where(carried => carried))
            carried.isHeld = carried == item;
    }

    /// <summary>Types a sentence at the terminal and submits it.</summary>
    public TerminalNode Type(string sentence)
    {
        // Earlier text stays. textAdded tells the parser how many trailing characters form this
        // sentence.
        terminal.screenText.text += "\n\n>" + sentence;
        terminal.textAdded = sentence.Length;
        return terminal.ParsePlayerSentence();
    }

    /// <summary>Creates the objects of a path such as "A/B", each under the one before.</summary>
    private static GameObject Add(GameObject parent, string path)
    {
        // Every segment becomes a new object even when a child of that name exists, so two calls
        // with one path make two chains.
        foreach (string name in path.Split('/'))
        {
            GameObject child = new GameObject(name);
            child.transform.SetParent(parent.transform);
            parent = child;
        }
        return parent;
    }

    private static EnemyType Enemy(string name, string enemyName, bool hasAI)
    {
        var prefab = new GameObject(name);
        if (hasAI)
            prefab.AddComponent<EnemyAI>();
        prefab.SetActive(false);
        return new EnemyType { name = name, enemyName = enemyName, enemyPrefab = prefab };
    }

    /// <summary>
    /// Every moon gets the same scrap, power and timing values. Only the name, id and inside
    /// enemies differ, and the outside and daytime lists stay empty.
    /// </summary>
    private static SelectableLevel Moon(string name, int levelID, params (EnemyType type, int rarity)[] enemies) => new SelectableLevel
    {
        name = name,
        levelID = levelID,
        minScrap = 8,
        maxScrap = 12,
        minTotalScrapValue = 200,
        maxTotalScrapValue = 500,
        maxEnemyPowerCount = 5,
        maxOutsideEnemyPowerCount = 5,
        maxDaytimeEnemyPowerCount = 5,
        spawnProbabilityRange = 3f,
        daytimeEnemiesProbabilityRange = 5f,
        timeToArrive = 1f,
        Enemies = enemies.Select(enemy => new SpawnableEnemyWithRarity { enemyType = enemy.type, rarity = enemy.rarity }).ToList(),
    };

    private static ShipTeleporter Teleporter(GameObject ship, string name, bool inverse, float cooldown)
    {
        ShipTeleporter teleporter = Add(ship, name).AddComponent<ShipTeleporter>();
        teleporter.isInverseTeleporter = inverse;
        teleporter.cooldownAmount = teleporter.cooldownTime = cooldown;
        teleporter.shipTeleporterAudio = teleporter.gameObject.AddComponent<AudioSource>();
        return teleporter;
    }

    /// <summary>
    /// Each item gets its own new Item, so setting isScrap or another property later changes that
    /// item alone.
    /// </summary>
    private static T Item<T>(GameObject parent, string name, int itemId, bool requiresBattery) where T : GrabbableObject
    {
        T item = Add(parent, name).AddComponent<T>();
        item.itemProperties = new Item { name = name, itemId = itemId, requiresBattery = requiresBattery };
        return item;
    }
}
