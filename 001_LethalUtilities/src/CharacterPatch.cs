/*
 * Wraps each player's Update with a prefix and a postfix. The prefix records the sprint meter and
 * sets sprintTime. The postfix uses that record to rescale ladder stamina drain and rewrites walk
 * and climb speed. It then applies infinite stamina and no fall damage, all from
 * CharacterSettings.
 */
using BepInEx.Configuration;
using BepInEx.Logging;
using GameNetcodeStuff;
using HarmonyLib;
using UnityEngine;

namespace LethalUtilities;

internal class CharacterPatch
{
    /// <summary>
    /// Shared by every player; it is valid only because the prefix and postfix of one Update run
    /// back to back.
    /// </summary>
    static float PreviousSprintMeter = 1f;
    
    [HarmonyPatch(typeof(PlayerControllerB), "Update")]
    [HarmonyPrefix]
    static void PatchPlayerPreUpdate (PlayerControllerB __instance)
    {
        PreviousSprintMeter = __instance.sprintMeter;
        if (CharacterSettings.ApplyMovementModifiers.Value) __instance.sprintTime = CharacterSettings.SprintTime.Value;
    }

    [HarmonyPatch(typeof(PlayerControllerB), "Update")]
    [HarmonyPostfix]
    static void PatchPlayerUpdate (PlayerControllerB __instance, ref float ___timeSinceTakingGravityDamage,
        ref bool ___isWalking, ref float ___sprintMultiplier)
    {
        if (CharacterSettings.ApplyMovementModifiers.Value)
        {
            float SprintDecrement = PreviousSprintMeter - __instance.sprintMeter;

            if (___isWalking)
            {
                float WalkSpeed = CharacterSettings.WalkSpeed.Value;
                float MultVar = (___sprintMultiplier - 1) / 1.25f;
                float SprintMult = CharacterSettings.SprintMultiplier.Value;
                // At the defaults 4.6 and 2.25, the game's own movementSpeed is kept.
                if (WalkSpeed != 4.6f || SprintMult != 2.25f)
                {
                    // MultVar maps ___sprintMultiplier 1..2.25 onto 0..1, and the division makes
                    // movementSpeed times ___sprintMultiplier equal the target. For example,
                    // WalkSpeed 5 and SprintMultiplier 2.25 at ___sprintMultiplier 2.25 give
                    // MultVar 1 and movementSpeed 11.25 / 2.25 = 5.
                    __instance.movementSpeed = (WalkSpeed + (SprintMult * WalkSpeed - WalkSpeed) * MultVar) / ___sprintMultiplier;
                }
            }
            
            if (__instance.isClimbingLadder)
            {
                float ClimbSpeed = CharacterSettings.ClimbSpeed.Value;

                if (__instance.isSprinting)
                {
                    // Rescales this frame's drain by sprintTime / FastClimbTime: a drop of 0.01
                    // with values 10 and 20 becomes 0.005, then the meter is kept in 0..1.
                    __instance.sprintMeter = Mathf.Clamp(
                        PreviousSprintMeter - SprintDecrement * __instance.sprintTime / CharacterSettings.FastClimbTime.Value, 0f, 1f);
                    ClimbSpeed *= CharacterSettings.FastClimbMultiplier.Value;
                }

                if (ClimbSpeed != 4f)
                {
                    __instance.climbSpeed = ClimbSpeed;
                }
            }
        }

        if (CharacterSettings.InfStamina.Value)
        {
            __instance.sprintMeter = 1f;
        }

        if (CharacterSettings.FallDamage.Value == false)
        {
            ___timeSinceTakingGravityDamage = 0f;
        }
    }
}
