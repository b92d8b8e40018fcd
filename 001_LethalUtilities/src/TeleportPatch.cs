/*
 * Harmony patches that change ship teleporter cooldowns and which items a teleported player drops.
 * When a teleporter runs Awake, its cooldown fields take the configured seconds for its kind.
 * Around DropAllHeldItems, the prefix moves kept items from ItemSlots into the static SaveItemList
 * so the original drop skips them, and the postfix returns them to the same slot indices, so the
 * pair depends on running before and after the original. The inverse teleport is replaced for
 * living players and also goes through DropAllHeldItems.
 */
using System;
using GameNetcodeStuff;
using HarmonyLib;
using UnityEngine;

namespace LethalUtilities
{
    class TeleportPatch
    {
        /// <summary>
        /// Index i holds the item lifted from ItemSlots[i] between the drop prefix and postfix; it
        /// starts with 4 entries.
        /// </summary>
        public static GrabbableObject[] SaveItemList = new GrabbableObject[4];

        [HarmonyPatch(typeof(ShipTeleporter), "Awake")]
        [HarmonyPrefix]
        static void PreShipTPAwake( ref float ___cooldownAmount, ref float ___cooldownTime, ref bool ___isInverseTeleporter)
        {
            int CooldownInSeconds = ___isInverseTeleporter == false ? TeleportSettings.CooldownTP.Value : TeleportSettings.CooldownInverseTP.Value;
            // Regular teleporters read CooldownTP and inverse ones CooldownInverseTP; a value of
            // 10 on a regular or 210 on an inverse teleporter returns here and leaves both fields
            // as the game set them.
            if ( ___isInverseTeleporter == true && CooldownInSeconds == 210 || ___isInverseTeleporter == false && CooldownInSeconds == 10 )
                return;

            // Both fields get the same configured value, e.g. a setting of 30 sets cooldownAmount
            // and cooldownTime to 30f.
            ___cooldownAmount = CooldownInSeconds;
            ___cooldownTime = ___cooldownAmount;
        }

        [HarmonyPatch(typeof(PlayerControllerB), "DropAllHeldItems")]
        [HarmonyPrefix]
        static bool PreDropAllHeldItems(ref PlayerControllerB __instance)
        {
            int TPID = __instance.shipTeleporterId;
            // Only ids 1 and 2 are handled, with 2 taking the inverse setting; any other id runs
            // the original untouched.
            if ( TPID != 1 && TPID != 2 )
                return true;

            ItemsOnTPOptions ChosenOption = TPID == 2 ? TeleportSettings.ItemsOnInverseTP.Value : TeleportSettings.ItemsOnTP.Value;
            // DontDrop skips the original so nothing falls; Drop lets it run with every slot
            // intact.
            if ( ChosenOption == ItemsOnTPOptions.DontDrop )
                return false;
            else if ( ChosenOption == ItemsOnTPOptions.Drop )
                return true;

            for (int i = 0; i < __instance.ItemSlots.Length; i++)
            {
                GrabbableObject ThisItem = __instance.ItemSlots[i];
                if ( (!ThisItem) == true )
                    continue;
                // Example: with DropExceptGearAndHeldItem, a held scrap item is kept by
                // KeepHeldItem and an unheld Shovel by KeepGear, while unheld scrap stays in its
                // slot and is dropped.
                var KeepHeldItem = ( ( ChosenOption == ItemsOnTPOptions.DropExceptHeldItem || ChosenOption == ItemsOnTPOptions.DropExceptGearAndHeldItem ) && ThisItem.isHeld );
                var KeepGear = ( ( ChosenOption == ItemsOnTPOptions.DropExceptGear || ChosenOption == ItemsOnTPOptions.DropExceptGearAndHeldItem ) &&
                ( ThisItem is ExtensionLadderItem || ThisItem is JetpackItem || ThisItem is KeyItem || ThisItem is RadarBoosterItem || ThisItem is RemoteProp || ThisItem is BoomboxItem || ThisItem is ClipboardItem || ThisItem is FlashlightItem ||
                  ThisItem is LockPicker || ThisItem is MapDevice || ThisItem is Shovel || ThisItem is WalkieTalkie || ThisItem is StunGrenadeItem || ThisItem is TetraChemicalItem || ThisItem is ShotgunItem || ThisItem is HauntedMaskItem || ThisItem is GunAmmo || ThisItem is WhoopieCushionItem || ThisItem is SprayPaintItem));
                if (KeepHeldItem || KeepGear)
                {
                    // Clearing the slot hides the item from the original drop; the postfix
                    // restores it from the same index.
                    SaveItemList[i] = ThisItem;
                    __instance.ItemSlots[i] = null;
                }
            }
            return true;
        }
        [HarmonyPatch(typeof(PlayerControllerB), "DropAllHeldItems")]
        [HarmonyPostfix]
        static void PostDropAllHeldItems(ref PlayerControllerB __instance)
        {
            // Resizing first keeps the buffer as long as ItemSlots, so indices line up on this and
            // later calls.
            Array.Resize<GrabbableObject>(ref SaveItemList, __instance.ItemSlots.Length);
            for ( int i = 0; i < SaveItemList.Length; i++ )
            {
                GrabbableObject ThisItem = SaveItemList[i];
                if ( (!ThisItem) == true )
                    continue;
                // The buffer entry is cleared so a later call cannot restore the same item again.
                __instance.ItemSlots[i] = ThisItem;
                SaveItemList[i] = null;
            }
        }

        [HarmonyPatch(typeof(ShipTeleporter), "TeleportPlayerOutWithInverseTeleporter")]
        [HarmonyPrefix]
        static bool TeleportPlayerOutWithInverseTeleporter(ref ShipTeleporter __instance, ref int[] ___playersBeingTeleported, int playerObj, Vector3 teleportPos)
        {
            PlayerControllerB player = StartOfRound.Instance.allPlayerScripts[playerObj];
            if (player.isPlayerDead)
            {
                return true;
            }

            // Items are dropped before shipTeleporterId is set to -1, so the drop prefix still
            // sees the player's previous id.
            player.DropAllHeldItems(true);
            player.shipTeleporterId = -1;
            ___playersBeingTeleported[player.playerClientId] = (int)player.playerClientId;
            if (UnityEngine.Object.FindObjectOfType<AudioReverbPresets>())
            {
                UnityEngine.Object.FindObjectOfType<AudioReverbPresets>().audioPresets[2].ChangeAudioReverbForPlayer(player);
            }
            player.isInElevator = false;
            player.isInHangarShipRoom = false;
            player.isInsideFactory = true;
            player.averageVelocity = 0f;
            player.velocityLastFrame = Vector3.zero;
            player.TeleportPlayer(teleportPos);
            player.beamOutParticle.Play();
            __instance.shipTeleporterAudio.PlayOneShot(__instance.teleporterBeamUpSFX);
            player.movementAudio.PlayOneShot(__instance.teleporterBeamUpSFX);
            if (player == GameNetworkManager.Instance.localPlayerController)
            {
                Debug.Log("Teleporter shaking camera");
                HUDManager.Instance.ShakeCamera(ScreenShakeType.Big);
            }
            // Returning false stops the original method from running after this replacement.
            return false;
        }
    }
}
