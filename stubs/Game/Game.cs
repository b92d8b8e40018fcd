// Stand-in for the game's own classes, which are not to be had here. It holds the types and
// members that the plug-ins use, each method that a patch names declared once on the class that
// the patch names, and bodies that do the least that lets each patch's effect show.
using System;
using System.Collections.Generic;
using System.Linq;
using GameNetcodeStuff;
using TMPro;
using Unity.Netcode;
using UnityEngine;

public enum LevelWeatherType { None, DustClouds, Rainy, Stormy, Foggy, Flooded, Eclipsed }

public enum ScreenShakeType { Small, Big }

public class InitializeGame : MonoBehaviour
{
    public bool runBootUpScreen = true;
    public bool bootUpScreenShown;

    public void Awake() => bootUpScreenShown = runBootUpScreen;
}

public class StartOfRound : NetworkBehaviour
{
    public static StartOfRound Instance;
    public int maxShipItemCapacity = 45;
    public bool allPlayersDead;
    public float companyBuyingRate = 1f;
    public PlayerControllerB[] allPlayerScripts;
    public SelectableLevel[] levels;

    public void Awake() => Instance = this;

    public string NoPunctuation(string input) => new string(input.Where(c => !char.IsPunctuation(c)).ToArray());
}

public class RoundManager : NetworkBehaviour
{
    public static RoundManager Instance;
    public SelectableLevel currentLevel;
    public TimeOfDay timeScript;
    public float mapSizeMultiplier = 1f;
    public float scrapAmountMultiplier = 1f;
    public float scrapValueMultiplier = 1f;
    public int hourTimeBetweenEnemySpawnBatches = 2;
    public int minEnemiesToSpawn;
    public int minOutsideEnemiesToSpawn;

    public void Awake() => Instance = this;

    /// <summary>
    /// Only records the moon and ignores the seed, while the game's method uses the seed to
    /// generate the level.
    /// </summary>
    public void LoadNewLevel(int randomSeed, SelectableLevel newLevel) => currentLevel = newLevel;

    /// <summary>
    /// Empty here, while the game's method generates the building's interior.
    /// </summary>
    public void GenerateNewFloor() { }

    /// <summary>
    /// Empty here, while the game's method spawns the moon's scrap items.
    /// </summary>
    public void SpawnScrapInLevel() { }

    /// <summary>When everyone died, the scrap is lost.</summary>
    public void DespawnPropsAtEndOfRound(bool despawnAllItems = false)
    {
        if (!StartOfRound.Instance.allPlayersDead)
            return;
        foreach (GrabbableObject item in FindObjectsOfType<GrabbableObject>().Where(item => item.itemProperties.isScrap))
            Destroy(item.gameObject);
    }
}

public class TimeOfDay : NetworkBehaviour
{
    public float globalTimeSpeedMultiplier = 1f;

    /// <summary>A day before the deadline: the company buys under the full rate.</summary>
    public void SetBuyingRateForDay() => StartOfRound.Instance.companyBuyingRate = 0.3f;

    /// <summary>The clock shows outside only.</summary>
    public void SetInsideLightingDimness()
    {
        PlayerControllerB player = GameNetworkManager.Instance.localPlayerController;
        HUDManager.Instance.SetClockVisible(!player.isInsideFactory && !player.isInHangarShipRoom);
    }
}

public class HUDManager : NetworkBehaviour
{
    public static HUDManager Instance;
    public TextMeshProUGUI clockNumber;
    public bool clockVisible = true;

    public void Awake() => Instance = this;

    /// <summary>A 12-hour time; the day starts at 6 AM.</summary>
    public void SetClock(float timeNormalized, float numberOfHours)
    {
        int minutes = (int)(timeNormalized * (60f * numberOfHours)) + 360;
        int hour = minutes / 60 % 12 == 0 ? 12 : minutes / 60 % 12;
        clockNumber.text = $"{hour}:{minutes % 60:00} {(minutes < 720 ? "AM" : "PM")}";
    }

    public void SetClockVisible(bool visible) => clockVisible = visible;

    public void ShakeCamera(ScreenShakeType shakeType) { }
}

public class GameNetworkManager : MonoBehaviour
{
    public static GameNetworkManager Instance;
    public PlayerControllerB localPlayerController;

    public void Awake() => Instance = this;

    public string NoPunctuation(string input) => new string(input.Where(c => !char.IsPunctuation(c)).ToArray());
}

public class SelectableLevel : ScriptableObject
{
    public int levelID;
    public LevelWeatherType currentWeather;
    public int minScrap;
    public int maxScrap;
    public int minTotalScrapValue;
    public int maxTotalScrapValue;
    public float DaySpeedMultiplier = 1f;
    public int maxEnemyPowerCount;
    public int maxOutsideEnemyPowerCount;
    public int maxDaytimeEnemyPowerCount;
    public float spawnProbabilityRange;
    public float daytimeEnemiesProbabilityRange;
    public float timeToArrive;
    public float OffsetFromGlobalTime;
    public List<SpawnableEnemyWithRarity> Enemies = new();
    public List<SpawnableEnemyWithRarity> OutsideEnemies = new();
    public List<SpawnableEnemyWithRarity> DaytimeEnemies = new();
}

public class SpawnableEnemyWithRarity
{
    public EnemyType enemyType;
    public int rarity;
}

public class EnemyType : ScriptableObject
{
    public string enemyName;
    public GameObject enemyPrefab;
}

public class EnemyAI : NetworkBehaviour { }

public class Terminal : NetworkBehaviour
{
    public SelectableLevel[] moonsCatalogueList;
    public TMP_InputField screenText;
    /// <summary>How many characters were typed since the last submit.</summary>
    public int textAdded;

    public void Start() { }

    /// <summary>
    /// Every sentence gets the same not-a-command answer here, while the game's terminal matches
    /// the words against its keywords.
    /// </summary>
    public TerminalNode ParsePlayerSentence()
    {
        string sentence = screenText.text.Substring(screenText.text.Length - textAdded);
        return new TerminalNode { displayText = $"[{sentence}] is not a command.", clearPreviousText = false };
    }
}

public class TerminalNode : ScriptableObject
{
    public string displayText;
    public bool clearPreviousText;
}

public class HangarShipDoor : NetworkBehaviour
{
    public bool buttonsEnabled = true;
    public bool doorsOpen;

    /// <summary>The door moves only while its buttons are on.</summary>
    public void PlayDoorAnimation(bool closed)
    {
        if (buttonsEnabled)
            doorsOpen = !closed;
    }
}

public class InteractTrigger : NetworkBehaviour
{
    public float cooldownTime;
    public float currentCooldownValue;

    public void Start() { }
}

public class DepositItemsDesk : NetworkBehaviour
{
    public float grabObjectsWaitTime = 10f;
    public float patienceLevel = 3f;
    public float timeSinceAttacking;
    public bool doorOpen;
    public int attacks;
    public int lastNoise = -1;

    public void Start() { }

    /// <summary>Patience drops each frame; when it is gone, the desk attacks.</summary>
    public void Update()
    {
        patienceLevel -= 1f;
        if (patienceLevel <= 0f)
            Attack();
    }

    public void Attack()
    {
        attacks++;
        timeSinceAttacking = 0f;
        patienceLevel = 3f;
    }

    public void OpenShutDoor(bool open) => doorOpen = open;

    public void MakeLoudNoise(int noiseID) => lastNoise = noiseID;
}

public class ShipTeleporter : NetworkBehaviour
{
    public bool isInverseTeleporter;
    public float cooldownAmount;
    public float cooldownTime;
    public int[] playersBeingTeleported = new int[4];
    public AudioSource shipTeleporterAudio;
    public AudioClip teleporterBeamUpSFX;

    public void Awake() { }

    /// <summary>A normal teleporter beams the player back to the ship and an inverse one into the
    /// building; the player's items drop on the way.</summary>
    public void PressTeleportButton(PlayerControllerB player, Vector3 destination)
    {
        player.shipTeleporterId = isInverseTeleporter ? 2 : 1;
        if (isInverseTeleporter)
        {
            TeleportPlayerOutWithInverseTeleporter((int)player.playerClientId, destination);
        }
        else
        {
            player.DropAllHeldItems();
            player.isInsideFactory = false;
            player.isInHangarShipRoom = true;
            player.TeleportPlayer(destination);
        }
        player.shipTeleporterId = -1;
    }

    public void TeleportPlayerOutWithInverseTeleporter(int playerObj, Vector3 teleportPos)
    {
        PlayerControllerB player = StartOfRound.Instance.allPlayerScripts[playerObj];
        player.shipTeleporterId = -1;
        player.DropAllHeldItems();
        player.isInHangarShipRoom = false;
        player.isInsideFactory = true;
        player.TeleportPlayer(teleportPos);
    }
}

public class AudioReverbPresets : MonoBehaviour
{
    public AudioReverbTrigger[] audioPresets;
}

public class AudioReverbTrigger : MonoBehaviour
{
    public void ChangeAudioReverbForPlayer(PlayerControllerB pScript) { }
}

public class DoorLock : NetworkBehaviour
{
    public bool isLocked;
    public bool isPickingLock;
    public bool isDoorOpened;
    public AudioSource doorLockSFX;
    public AudioClip unlockSFX;

    public void UnlockDoor() => isLocked = false;

    public void LockDoor(float timeToLockAfter = 30f) => isLocked = true;

    public void UnlockDoorServerRpc() => UnlockDoor();
}

public class Item : ScriptableObject
{
    public int itemId;
    public bool requiresBattery;
    public bool isScrap;
}

public class GrabbableObject : NetworkBehaviour
{
    public Item itemProperties;
    /// <summary>In the player's hand; the other carried items are pocketed.</summary>
    public bool isHeld;
    public PlayerControllerB playerHeldBy;
    public int scrapValue;

    public virtual void Start() { }

    public virtual void ItemActivate(bool used, bool buttonDown = true) { }

    public virtual void PocketItem() { }

    public void SetScrapValue(int setValueTo) => scrapValue = setValueTo;
}

public class FlashlightItem : GrabbableObject
{
    public override void Start() => base.Start();
}

public class WalkieTalkie : GrabbableObject
{
    public override void Start() => base.Start();
}

public class SprayPaintItem : GrabbableObject
{
    public float sprayIntervalSpeed = 0.2f;
    public int maxSprayPaintDecals = 1000;
    public float sprayCanTank = 1f;
    public float sprayCanShakeMeter = 1f;
    public bool isSpraying;

    public override void Start() => base.Start();

    /// <summary>Spraying uses up paint and shake.</summary>
    public void LateUpdate()
    {
        if (!isSpraying)
            return;
        sprayCanTank = Mathf.Max(sprayCanTank - 0.1f, 0f);
        sprayCanShakeMeter = Mathf.Max(sprayCanShakeMeter - 0.1f, 0f);
    }
}

public class BoomboxItem : GrabbableObject
{
    public bool isPlayingMusic;

    public override void Start() => base.Start();

    public override void ItemActivate(bool used, bool buttonDown = true) => StartMusic(used);

    public override void PocketItem() => StartMusic(false);

    public void StartMusic(bool startMusic, bool pitchDown = false) => isPlayingMusic = startMusic;
}

public class KeyItem : GrabbableObject
{
    /// <summary>Unlocks a locked door in front of the player, and is used up.</summary>
    public override void ItemActivate(bool used, bool buttonDown = true)
    {
        Transform eyes = playerHeldBy.gameplayCamera.transform;
        if (!Physics.Raycast(new Ray(eyes.position, eyes.forward), out RaycastHit hit, 3f, 2816))
            return;
        DoorLock door = hit.transform.GetComponent<DoorLock>();
        if (!door || !door.isLocked)
            return;
        door.UnlockDoorServerRpc();
        playerHeldBy.DespawnHeldObject();
    }
}

public class LungProp : GrabbableObject
{
    public void DisconnectFromMachinery() { }
}

public class Shovel : GrabbableObject { }
public class ExtensionLadderItem : GrabbableObject { }
public class JetpackItem : GrabbableObject { }
public class RadarBoosterItem : GrabbableObject { }
public class RemoteProp : GrabbableObject { }
public class ClipboardItem : GrabbableObject { }
public class LockPicker : GrabbableObject { }
public class MapDevice : GrabbableObject { }
public class StunGrenadeItem : GrabbableObject { }
public class TetraChemicalItem : GrabbableObject { }
public class ShotgunItem : GrabbableObject { }
public class HauntedMaskItem : GrabbableObject { }
public class GunAmmo : GrabbableObject { }
public class WhoopieCushionItem : GrabbableObject { }

namespace GameNetcodeStuff
{
    public class PlayerControllerB : NetworkBehaviour
    {
        public ulong playerClientId;
        public Camera gameplayCamera;
        public GrabbableObject[] ItemSlots = new GrabbableObject[4];
        public int currentItemSlot;
        public int shipTeleporterId = -1;
        public bool isPlayerDead;
        public bool isInsideFactory;
        public bool isInHangarShipRoom;
        public bool isInElevator;
        public int health = 100;
        public bool isWalking;
        public bool isSprinting;
        public bool isClimbingLadder;
        public bool isFalling;
        public float sprintMeter = 1f;
        public float sprintTime = 10f;
        public float sprintMultiplier = 1f;
        public float movementSpeed = 4.6f;
        public float climbSpeed = 4f;
        public float timeSinceTakingGravityDamage;
        public float averageVelocity;
        public Vector3 velocityLastFrame;
        public ParticleSystem beamOutParticle;
        public AudioSource movementAudio;

        /// <summary>One frame of a tenth of a second: sprinting drains the meter and speeds the
        /// player up, and a fall hurts once a second has passed since the last gravity damage.</summary>
        public void Update()
        {
            // Moves by fixed steps per call here, while the game's Update reads input and
            // Time.deltaTime.
            sprintMultiplier = isSprinting ? 2.25f : 1f;
            if (isSprinting)
                sprintMeter = Mathf.Clamp(sprintMeter - 0.1f / sprintTime, 0f, 1f);
            if (!isFalling)
                return;
            timeSinceTakingGravityDamage += 0.25f;
            if (timeSinceTakingGravityDamage >= 1f)
            {
                health -= 20;
                timeSinceTakingGravityDamage = 0f;
            }
        }

        /// <summary>
        /// Only empties the slots here, while the game's method drops the items into the world.
        /// </summary>
        public void DropAllHeldItems(bool itemsFall = true) => Array.Clear(ItemSlots);

        public void SetObjectAsNoLongerHeld(GrabbableObject dropObject)
        {
            dropObject.isHeld = false;
            dropObject.playerHeldBy = null;
            int slot = Array.IndexOf(ItemSlots, dropObject);
            if (slot >= 0)
                ItemSlots[slot] = null;
        }

        public void DespawnHeldObject()
        {
            Destroy(ItemSlots[currentItemSlot].gameObject);
            ItemSlots[currentItemSlot] = null;
        }

        public void TeleportPlayer(Vector3 pos) => transform.position = pos;

        public string NoPunctuation(string input) => new string(input.Where(c => !char.IsPunctuation(c)).ToArray());
    }
}
