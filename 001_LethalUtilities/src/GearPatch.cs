/*
 * Changes how keys, flashlights, walkies, spray paint and the boombox behave, each gated by a
 * GearSettings entry. The key prefixes let an unlocked door be locked by skipping the original
 * methods. BoomboxBeingPocketed carries state from the PocketItem prefix to the next StartMusic
 * prefix, so that call is skipped after pocketing.
 */
using BepInEx.Logging;
using GameNetcodeStuff;
using HarmonyLib;
using Unity.Netcode;
using UnityEngine;

namespace LethalUtilities;

internal class GearPatch
{
	/// <summary>
	/// Set when pocketing with PocketBoombox on, and cleared by the first StartMusic it blocks.
	/// </summary>
	public static bool BoomboxBeingPocketed = false;

	[HarmonyPatch(typeof(DoorLock), "UnlockDoor")]
	[HarmonyPrefix]
	static bool PatchUnlockDoor (ref DoorLock __instance, ref bool ___isDoorOpened)
	{
		// Locked doors, or the feature turned off, fall through to the game's own unlock.
		if (__instance.isLocked || !GearSettings.KeysCanLockDoors.Value) return true;

		// An open door is left as is, and the original unlock is still skipped.
		if (___isDoorOpened) return false;
		__instance.doorLockSFX.PlayOneShot(__instance.unlockSFX);
		__instance.LockDoor(30f);

		return false;
	}

	[HarmonyPatch(typeof(KeyItem), "ItemActivate")]
	[HarmonyPrefix]
	static bool ItemActivatePatch (ref KeyItem __instance)
	{
		if (!GearSettings.KeysCanLockDoors.Value) return true;
		
		PlayerControllerB player = __instance.playerHeldBy;
		if (!player || !__instance.IsOwner) return false;

		// Casts 3 units along the camera's view against layer mask 2816; a miss ends use with the
		// original ItemActivate skipped.
		if(!Physics.Raycast(new Ray(player.gameplayCamera.transform.position, player.gameplayCamera.transform.forward), out RaycastHit raycastHit, 3f, 2816)) return false;
		DoorLock doorLock = raycastHit.transform.GetComponent<DoorLock>();
		if (!doorLock || doorLock.isPickingLock) return false;
		if(!doorLock.isLocked && !GearSettings.KeysCanLockDoors.Value) return false;
		// The lock is read before the RPC, which on the host turns the door at once.
		bool wasLocked = doorLock.isLocked;
		doorLock.UnlockDoorServerRpc();
		// The key is despawned unless it is reusable for what it just did: unlocking or locking.
		if (wasLocked ? !GearSettings.ReusableUnlockKeys.Value :
			!GearSettings.ReusableLockKeys.Value) player.DespawnHeldObject();

		return false;
	}

	[HarmonyPatch(typeof(WalkieTalkie), "Start")]
	[HarmonyPostfix]
	static void PatchInfWalkie (ref Item ___itemProperties)
	{
		if (GearSettings.InfWalkie.Value == false) return;
		___itemProperties.requiresBattery = false;
	}

	[HarmonyPatch(typeof(FlashlightItem), "Start")]
	[HarmonyPostfix]
	static void PatchInfFlashlight (ref Item ___itemProperties)
	{
		// An itemId of 1 is checked against InfProFlashlight, and any other id against
		// InfFlashlight.
		if(___itemProperties.itemId == 1 ? !GearSettings.InfProFlashlight.Value : !GearSettings.InfFlashlight.Value) return;
		___itemProperties.requiresBattery = false;
	}

	[HarmonyPatch(typeof(SprayPaintItem), "Start")]
	[HarmonyPostfix]
	static void PatchPaintStart (ref Item ___itemProperties, SprayPaintItem __instance)
	{
		// Applied on every start, with no enable flag.
		__instance.sprayIntervalSpeed = GearSettings.PaintSpeed.Value;
		__instance.maxSprayPaintDecals = GearSettings.MaxPaintDecals.Value;
	}

	[HarmonyPatch(typeof(SprayPaintItem), "LateUpdate")]
	[HarmonyPostfix]
	static void PatchInfPaint(ref float ___sprayCanTank, ref float ___sprayCanShakeMeter)
	{
		// Refilled after each LateUpdate, so the tank is full again at the end of every frame.
		if (GearSettings.InfPaint.Value) ___sprayCanTank = 1f;
		if (!GearSettings.RequireShaking.Value) ___sprayCanShakeMeter = 1f;
	}

	[HarmonyPatch(typeof(BoomboxItem), "Start")]
	[HarmonyPostfix]
	static void PatchInfBoombox (ref Item ___itemProperties)
	{
		if (GearSettings.InfBoombox.Value == false) return;
		___itemProperties.requiresBattery = false;
	}

	[HarmonyPatch(typeof(BoomboxItem), "PocketItem")]
	[HarmonyPrefix]
	static void PatchPocketBoombox ()
	{
		if(GearSettings.PocketBoombox.Value) BoomboxBeingPocketed = true;
	}

	[HarmonyPatch(typeof(BoomboxItem), "StartMusic")]
	[HarmonyPrefix]
	static bool PatchStartMusic()
	{
		// Consumes the flag, so only the first StartMusic after pocketing is skipped.
		if (GearSettings.PocketBoombox.Value && BoomboxBeingPocketed)
		{
			BoomboxBeingPocketed = false;
			return false;
		} else return true;
	}

	[HarmonyPatch(typeof(PlayerControllerB), "SetObjectAsNoLongerHeld")]
	[HarmonyPrefix]
	static void PatchSetObjectAsNoLongerHeld (ref GrabbableObject dropObject)
	{
		// With GroundBoombox off, a dropped boombox gets ItemActivate(false, true) before the drop
		// proceeds.
		if (GearSettings.GroundBoombox.Value) return;
		if (dropObject is not BoomboxItem) return;

		dropObject.ItemActivate(false, true);
	}
}
