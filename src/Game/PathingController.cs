/*
 * Drives one Mover toward the point or GameObject described by a PathingParams. Init must run
 * first. It takes the owner's Mover, picks walk or run speed, snaps the destination onto the nav
 * mesh and can start the path. Each Update then re-paths when a followed target has moved enough,
 * opens doors that block the route, and stops the mover once ReachedDestination reports arrival.
 * UpdateStealth and SetMovementType change speed between updates. Reset drops every reference so
 * the controller can be initialized again.
 */
using Onyx;
using UnityEngine;
using UnityEngine.AI;
using Game.AI;
using Game.GameData;

namespace Game
{
    public class PathingController
    {
        GameObject m_owner;
        PathingParams m_params;
        Mover m_mover;
        /// <summary>
        /// Last nav-mesh-sampled position of the followed target. IsTargetPositionDirty measures
        /// target movement against it, and it changes only after a successful sample (and, in
        /// Update, a successful re-path).
        /// </summary>
        Vector3 m_prevTargetPos;
        /// <summary>
        /// Squared 2D distance from mover to target at the last check where the target had moved
        /// enough. It starts at zero, so the first such check can never count as getting closer.
        /// </summary>
        float m_prevTargetDistSq;
        MovementType m_currentMovementType = MovementType.Run;
        /// <summary>
        /// Seconds since the last GeneratePath call. Once it passes TargetCheckTime, a moved target
        /// forces a re-path.
        /// </summary>
        float m_targetCheckTimer;

        const float AdjacentDistance = 0.1f;
        /// <summary>
        /// Doubles ArrivalDistance when sampling the nav mesh, and is added to a door's UseRadius
        /// to get the range for opening it.
        /// </summary>
        const float ArrivalDistanceScalar = 2.0f;
        const float SampleDistanceWaypoint = 0.3f;
        const float TargetCheckTime = 0.25f;

        public Mover Mover { get { return m_mover; } }

        public PathingController()
        {
        }

        public void Reset()
        {
            m_owner = null;
            m_params = null;
            m_mover = null;
            m_prevTargetPos = Vector3.zero;
            m_prevTargetDistSq = 0.0f;
            m_targetCheckTimer = 0.0f;
            m_currentMovementType = MovementType.Run;
        }

        /// <summary>
        /// If the owner has no Mover, the error is logged and m_mover stays null, which turns
        /// Update into a no-op.
        /// </summary>
        public void Init(GameObject owner, PathingParams pathParams, bool startPathing)
        {
            m_owner = owner;
            m_params = pathParams;
            m_mover = m_owner.GetComponent<Mover>();

            if(m_mover == null)
            {
                Debug.LogError("PathingController owner doesn't have a Mover component: " + m_owner.name);
                return;
            }

            // The current type starts from the request; UpdateStealth may later force Walk.
            m_currentMovementType = m_params.MovementType;

            // Set up move type.
            if(m_params.MovementType == MovementType.Walk)
            {
                m_mover.UseWalkSpeed();

                if(m_params.OverrideSpeed)
                {
                    m_mover.OverrideWalkSpeed(m_params.OverrideSpeedValue);
                }
            }
            else
            {
                // Every type other than Walk, including None, uses run speed.
                m_mover.UseRunSpeed();

                if(m_params.OverrideSpeed)
                {
                    m_mover.OverrideRunSpeed(m_params.OverrideSpeedValue);
                }
            }

            // If the target is a mover, we'll need to track its position, and resample
            // the nav mesh to update the path.
            Vector3 pathDestination = GetDestination();
            NavMeshHit hit;

            // With ArrivalDistance 1.5 this is 3.0. A waypoint target with ArrivalDistance 0 gives
            // 0.3, and a non-waypoint request with 0 gives 0, which skips sampling here.
            float sampleDistance = GetMaxSampleDistance();

		    if(sampleDistance > 0.0f && NavMeshUtility.SamplePosition(pathDestination, out hit, sampleDistance, m_mover))
            {
                // A fixed destination is replaced in the shared params by its snapped point. A
                // followed target keeps its live position, and only the snapped copy in
                // m_prevTargetPos changes.
                if(m_params.Target == null)
                {
                    m_params.Destination = hit.position;
                    pathDestination = m_params.Destination;
                }
                else
                {
                    m_prevTargetPos = hit.position;
                    pathDestination = m_prevTargetPos;
                }
            }

            // Without startPathing the speed and destination are set up, but the Mover receives no
            // path here.
            if(startPathing)
            {
                GeneratePath(pathDestination);
            }
        }

        /// <summary>
        /// Stealth forces walk speed. Leaving stealth returns to run only when the request itself
        /// did not ask for Walk, so a walking request stays walking. Speed calls are made only when
        /// the type actually changes. Relies on a Mover set by Init.
        /// </summary>
        public void UpdateStealth()
        {
            if(Stealth.IsInStealthMode(m_mover.gameObject, false))
            {
                if(m_currentMovementType != MovementType.Walk)
                {
                    m_currentMovementType = MovementType.Walk;
                    m_mover.UseWalkSpeed();
                }
            }
            else if(m_params.MovementType != MovementType.Walk &&
                    m_currentMovementType != MovementType.Run)
            {
                m_currentMovementType = MovementType.Run;
                m_mover.UseRunSpeed();
            }
        }

        /// <summary>
        /// Steps run in order: target tracking, then door handling (which can return early), then
        /// the arrival check.
        /// </summary>
        public void Update()
        {
            if(m_params == null || m_mover == null)
            {
                return;
            }

            // See if the target has moved.
            Vector3 pathDestination = GetDestination();

            // The re-path counts only when sampling succeeds and the Mover accepts the path.
            // Otherwise m_prevTargetPos keeps its old value, so the next update tests the movement
            // again.
            if(IsTargetPositionDirty(pathDestination, m_prevTargetPos))
            {
                NavMeshHit hit;
                float sampleDistance = GetMaxSampleDistance();

                if(NavMeshUtility.SamplePosition(pathDestination, out hit, sampleDistance, m_mover) &&
                    GeneratePath(hit.position))
                {
                    m_prevTargetPos = hit.position;
                    pathDestination = m_prevTargetPos;
                }
            }

            // Check for a closed door or something similar.
            if(m_mover.Blocked || !m_mover.HasGoal)
            {
                // Door handling applies only when door opening is enabled and the Mover names the
                // door that blocks it.
                if(m_params.OpensBlockingDoors && m_mover.BlockedByDoor != null)
                {
                    Door blockingDoor = m_mover.BlockedByDoor;

                    // Try to open the door.
                    float arrivalDistance = blockingDoor.UseRadius + ArrivalDistanceScalar;
                    // Range is the door's UseRadius plus 2, compared as a squared distance.
                    // UseRadius 5 gives a range of 7 units, so squared distances up to 49 pass.
                    float distSq = Math.Distance2DSquared(blockingDoor.transform.position, m_mover.transform.position);

                    if(distSq <= (arrivalDistance * arrivalDistance))
                    {
                        // A closed door is always tried; a locked one only when
                        // RecloseBlockingDoors is set. Use may leave the state unchanged, so the
                        // state is checked again afterward.
                        if(blockingDoor.CurrentState == OCLState.Closed ||
                            (m_params.RecloseBlockingDoors && blockingDoor.CurrentState == OCLState.Locked))
                        {
                            // Kept so the automatic close can restore the door to closed or
                            // locked, whichever it was.
                            OCLState prevState = blockingDoor.CurrentState;

                            blockingDoor.Use(m_owner);

                            if(blockingDoor.CurrentState == OCLState.Open)
                            {
                                // Outside combat, a behavior that waits for this door is pushed,
                                // limited by the global maximum wait duration.
                                if(!m_mover.AIController.IsFighting)
                                {
                                    AIBehavior waitBehavior = AIBehaviorManager.AllocateWaitForBlockingDoorBehavior(blockingDoor, GlobalGameSettingsGameData.Instance.BlockingDoorMaxWaitDuration);
                                    m_mover.AIController.BehaviorStack.PushBehavior(waitBehavior);
                                }

                                if(m_params.RecloseBlockingDoors)
                                {
                                    blockingDoor.ScheduleAutomaticClose(prevState, GlobalGameSettingsGameData.Instance.AutomaticDoorCloseTime, m_owner);
                                }
                            }
                        }

                        // The block is cleared and a new path is requested even when the door did
                        // not open, so the Mover tries the route again.
                        m_mover.SetBlockFlag(Mover.BlockFlag.None);
                        m_mover.BlockedByDoor = null;

                        GeneratePath(pathDestination);
                    }
                    
                    // While a door blocks the way, this return skips the arrival check for the
                    // frame, even when the door is out of range.
                    return;
                }
            }

            // If we ever reach our destination, we need to turn off the move animation.
            if(ReachedDestination())
            {
                // A partial path with no door in the way, for an agent outside the active party,
                // ends the current behavior instead of leaving it to wait.
                if(m_mover.IsPartialPath() && m_mover.BlockedByDoor == null && !PartyManager.Instance.IsActivePartyMember(m_mover.gameObject))
                {
                    m_mover.AIController.BehaviorStack.PopCurrentBehavior();
                }

                m_mover.Stop();
            }
        }

        /// <summary>
        /// Returns true when there is no Mover.
        /// </summary>
        public bool ReachedDestination()
        {
            if(m_mover == null)
            {
                return true;
            }

            Vector3 pathDestination = GetDestination();

            // On a partial path the real destination cannot be reached, so arrival is judged
            // against the last route point, or against the current position when the route is
            // empty.
            if(m_mover.IsPartialPath())
            {
                // If we're down to just our starting position, we can assume
                // that our destination is our current position.
                if(m_mover.Route.Length > 0)
                {
                    pathDestination = m_mover.Route[m_mover.Route.Length - 1];
                }
                else
                {
                    pathDestination = m_mover.transform.position;
                }
            }

            // If we're close right now, we can consider ourselves at our destination.
            float distSq = Math.Distance2DSquared(pathDestination, m_owner.transform.position);
            // The squared distance avoids a square root: ArrivalDistance 2 accepts squared
            // distances up to 4.
            float arrivalDistance = m_params.ArrivalDistance;

            // If the mover has a WorldMapAIController (meaning it's a ship), 
            // use the ship captain's trigger distance as the arrival distance.
            if (m_mover.WorldMapAIController != null &&
                m_mover.WorldMapAIController.WorldMapNPC != null &&
                !DataReference.IsNullOrEmpty(m_mover.WorldMapAIController.WorldMapNPC.ShipCaptain))
            {
                // Ships use the captain's trigger distance in place of ArrivalDistance.
                arrivalDistance = m_mover.WorldMapAIController.WorldMapNPC.ShipCaptain.TriggerDistance;
            }


            if(distSq <= (arrivalDistance * arrivalDistance))
            {
                // Even within range, arrival fails when line of sight is required and the check to
                // the destination does not pass.
                if(m_params.RequiresLOS)
                {
                    bool hasLOS = GameUtilities.LineofSight(m_owner.transform.position, pathDestination, 1.0f);

                    return hasLOS;
                }
                
                return true;
            }

            // If our mover happens to have arrived at the exact right time, then we need to make it re-pathfind immediately.
            if(m_mover.ReachedGoal)
            {
                // The flag is cleared first so this re-path happens once; the method still returns
                // false.
                m_mover.ReachedGoal = false;
                GeneratePath(pathDestination);
            }

            return false;
        }

        /// <summary>
        /// The check timer is reset on every attempt, successful or not, so IsTargetPositionDirty
        /// measures time since the last request. Steering timers are reset only when the Mover
        /// accepts the path.
        /// </summary>
        private bool GeneratePath(Vector3 destination)
        {
            // Clear our timer.
            m_targetCheckTimer = 0.0f;

            bool successfulPath = m_mover.PathToDestination(destination, m_params.ArrivalDistance, false);

            if(successfulPath)
            {
                // Make sure to update the cooldown timers to prepare our mover for
                // steering or avoidance.
                m_mover.ResetSteeringTimers();
            }

            return successfulPath;
        }

        /// <summary>
        /// A followed target's live transform position takes precedence over Destination. Needs
        /// params from Init.
        /// </summary>
        public Vector3 GetDestination()
        {
            if(m_params.Target == null)
            {
                return m_params.Destination;
            }

            return m_params.Target.transform.position;
        }

        public MovementType GetMovementType()
        {
            return m_currentMovementType;
        }

        /// <summary>
        /// Changes speed at once, and any value other than Walk selects run speed. A later
        /// UpdateStealth call may switch it again.
        /// </summary>
        public void SetMovementType(MovementType movementType)
        {
            m_currentMovementType = movementType;

            if(movementType == MovementType.Walk)
            {
                m_mover.UseWalkSpeed();
            }
            else
            {
                m_mover.UseRunSpeed();
            }
        }

        /// <summary>
        /// Takes the larger of the waypoint floor (0.3, waypoints only) and twice the arrival
        /// distance.
        /// </summary>
        private float GetMaxSampleDistance()
        {
            float sampleDistance = m_params.IsTargetWaypoint ? SampleDistanceWaypoint : 0.0f;

            return Mathf.Max(sampleDistance, m_params.ArrivalDistance * ArrivalDistanceScalar);
        }

        /// <summary>
        /// Only a followed, non-waypoint target with no door blocking can be dirty. The target must
        /// have moved more than 0.1 units (0.01 squared) from the last sampled position. A re-path
        /// is then due if 0.25 s have passed since the last path request, if the mover is closer to
        /// the target than at the previous check, or if the mover-to-target direction is more than
        /// 60 degrees off the target's movement direction (dot below 0.5).
        /// </summary>
        private bool IsTargetPositionDirty(Vector3 newPos, Vector3 prevPos)
        {
            if(m_params.Target == null || m_params.IsTargetWaypoint || m_mover.BlockedByDoor)
            {
                return false;
            }

            m_targetCheckTimer += Time.deltaTime;

            Vector2 prevTargetDir = Math.Subtract2D(newPos, prevPos);
            float prevTargetDirDistSq = prevTargetDir.sqrMagnitude;
            prevTargetDir.Normalize();

            // See if the difference in target movement is large enough to recalculate our path.
            if(prevTargetDirDistSq > 0.01f)
            {
                Vector2 targetDir = Math.Subtract2D(newPos, m_mover.transform.position);
                float newTargetDirDistSq = targetDir.sqrMagnitude;
                targetDir.Normalize();
            
                float prevDistSq = m_prevTargetDistSq;
                // Stored before the test so the next check compares against this distance.
                m_prevTargetDistSq = newTargetDirDistSq;

                // If we've been updating too often, re-path now
                // if we're getting closer to the target, re-path now
                // or if we're going in the wrong direction, re-path now.
                if(m_targetCheckTimer > TargetCheckTime || 
                    newTargetDirDistSq < prevDistSq ||
                    Vector2.Dot(prevTargetDir, targetDir) < 0.5f)
                {
                    return true;
                }
            }

            return false;
        }
    }
}
