/*
 * Plays a scripted cannon-shot cutscene as one timed coroutine. It hides the party's move to the
 * cannon behind a fade, fires the cannon effect, pans to the target and launches the area attack
 * there, then plays a naga bark and sets a global flag. It then hands each listed naga to its own
 * short coroutine, which returns it to normal AI after a random delay; emerging naga play their
 * emerge first. While those run in parallel it waits, pans back to the player and hides the fog
 * reveal before finishing through the base script.
 */
using System.Collections;
using System.Collections.Generic;
using Game.GameData;
using UnityEngine;
using Onyx;

namespace Game
{
    public class CutsceneHasongoCannonMiss : CutsceneShotScript
    {
        public float zoomLevel = 1.0f;
        public float fadeTime = 1.0f;
        public float panTime = 2.0f;
        public float postCannonFirePause = 1.0f;
        public float postAttackStartedPause = 3.0f;
        public float postBarkPause = 1.0f;
        /// <summary>
        /// Counted from the moment the emerge coroutines are started, not from their end. With the
        /// defaults the slowest naga starts by 0.75 s and finishes emerging 2.0 s later, which
        /// leaves about 2.75 s of the 5.5 s before the camera pans back.
        /// </summary>
        public float postEmergeWaitTime = 5.5f;    // time to after emerge has completed to start ending the cut scene
        public float minNagaEmergeWaitTime;
        public float maxNagaEmergeWaitTime = 0.75f; // max time for a naga to wait after spawning to start emerging
        public float emergeTime = 2.00f;            // total time for a naga to fully emerge
        public float minBehaviorChangeTime;
        public float maxBehaviorChangeTime = 0.50f; // time after detects cannon then it switches to normal behavior

        public InstanceID barkingNaga;
        public InstanceID cannonFireVFX;
        public InstanceID partyNearCannonWaypoint;
        public InstanceID centerCameraWaypoint;
        public InstanceID cannonShotOriginWaypoint;
        public InstanceID cannonShotTargetWaypoint;
        public InstanceID centerFogOfWarRevealer;
        public List<InstanceID> startingNaga = new List<InstanceID>();
        public List<InstanceID> emergingNaga = new List<InstanceID>();
        public AttackBaseGameDataReference cannonAOEAttack;
        public ConversationReference nagaBarkConversation;

        public string detectedCannonGlobal = "b_Naga_Detected_Cannon";

        public override IEnumerator RunScript()
        {
            Scripts.FadeToBlack(fadeTime, false, false);
            yield return new WaitForSeconds(fadeTime);

            Scripts.TeleportPartyToLocation(partyNearCannonWaypoint.Guid);
            CameraControl.Instance.FocusOnPoint(partyNearCannonWaypoint.gameObject.transform.position, 0, zoomLevel);

            // The teleport and camera move happen while the screen is still black, so the jump is
            // hidden before fading back in.
            yield return new WaitForSeconds(0.1f);

            Scripts.FadeFromBlack(fadeTime, false, false);
            yield return new WaitForSeconds(fadeTime);

            Scripts.ActivateObject(cannonFireVFX.Guid, true);

            // Stays active through the whole shot so the target area is visible, and is switched
            // off only after the camera has returned to the player.
            Scripts.ActivateObject(centerFogOfWarRevealer.Guid, true);

            yield return new WaitForSeconds(postCannonFirePause);

            Scripts.FocusCameraOnPosition(centerCameraWaypoint.Guid, panTime);
            yield return new WaitForSeconds(panTime);

            Scripts.LaunchAttackAtObjectWithCaster(cannonShotOriginWaypoint.Guid, cannonShotTargetWaypoint.Guid, cannonAOEAttack.ID);
            yield return new WaitForSeconds(postAttackStartedPause);

            Scripts.StartConversation(barkingNaga.Guid, nagaBarkConversation.ID, 0);
            yield return new WaitForSeconds(postBarkPause);

            Scripts.SetGlobalValue(detectedCannonGlobal, 1);

            // Both loops start coroutines without waiting on them, so every naga's random delay
            // runs in parallel with the rest of this script.
            for (int i = 0; i < startingNaga.Count; ++i)
                StartCoroutine(StartFollowingScheduleAfterPause(startingNaga[i].Guid, minBehaviorChangeTime, maxBehaviorChangeTime));

            for (int i = 0; i < emergingNaga.Count; ++i)
                StartCoroutine(EmergeWithRandomPause(emergingNaga[i].Guid, minNagaEmergeWaitTime, maxNagaEmergeWaitTime));

            yield return new WaitForSeconds(postEmergeWaitTime);

            CameraControl.Instance.FocusOnPlayer(panTime);
            yield return new WaitForSeconds(panTime);

            Scripts.ActivateObject(centerFogOfWarRevealer.Guid, false);

            yield return base.RunScript();
        }

        /// <summary>
        /// Waits a random time in the given range, starts the emerge, then waits emergeTime for it
        /// to play before clearing the scripted behavior, so the creature returns to normal AI only
        /// once the emerge has finished.
        /// </summary>
        private IEnumerator EmergeWithRandomPause(System.Guid emergingCreature, float minPauseTime, float maxPauseTime)
        {
            yield return new WaitForSeconds(OEIRandom.Range(minPauseTime, maxPauseTime));
            Scripts.EmergeStart(emergingCreature);
            yield return new WaitForSeconds(emergeTime);
            Scripts.AISetScriptedBehavior(emergingCreature, ScriptedBehaviorType.None);
        }

        private IEnumerator StartFollowingScheduleAfterPause(System.Guid creature, float minPauseTime, float maxPauseTime)
        {
            yield return new WaitForSeconds(OEIRandom.Range(minPauseTime, maxPauseTime));
            Scripts.AISetScriptedBehavior(creature, ScriptedBehaviorType.None);
        }
    }
}
