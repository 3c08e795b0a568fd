/*
 * Bends a mover's desired heading each update so it steers around nearby pathing obstacles instead
 * of pushing into them. UpdateHeading ages the cooldown slots, bails out when steering is not
 * allowed, lets SteerAroundObstacles pick the nearest blocking mover and rewrite m_desiredHeading,
 * then reverts that heading if IsSteeringOffNavMesh rejects it. An obstacle that stops being the
 * target, or whose detour was rejected, is put on a one-second cooldown and cannot be chosen until
 * it expires. The nearest moving obstacle seen during the scan is also kept so SpreadOut can nudge
 * destinations away from it. Initialize must supply the owning mover before UpdateHeading runs.
 */
using UnityEngine;

using Onyx;
using UnityEngine.AI;

namespace Game
{
	public class SoftSteering
	{
        /// <summary>
        /// One cooldown slot; a null Mover marks the slot as free.
        /// </summary>
        struct CooldownTimer
        {
            public Mover Mover;
            public float Timer;
        }

        private const float NudgeDistance = 0.025f;
        private const int MaxTimers = 4;

        private Mover m_softObstacle;
        private Mover m_closestObstacle;
        private Mover m_mover;
        /// <summary>
        /// Side chosen for the current soft obstacle; it is kept across updates and recalculated
        /// only when the chosen obstacle changes, so the mover does not switch sides each frame.
        /// </summary>
        private Mover.TurnDirection m_turnDirection;
        /// <summary>
        /// Fixed pool of MaxTimers slots; when all are in use, further obstacles are not put on
        /// cooldown.
        /// </summary>
        private CooldownTimer[] m_cooldownTimers = new CooldownTimer[MaxTimers];
		private Vector2 m_desiredHeading = Vector2.zero;        

        public SoftSteering()
        {
        }

        public Mover SoftObstacle
        {
            get{ return m_softObstacle; }
        }

        public void Initialize(Mover mover)
        {
            m_mover = mover;
        }

        public void DrawDebug()
        {
        }

        public Vector2 UpdateHeading(float dt, Vector2 desiredHeading)
        {
            m_desiredHeading = desiredHeading;

            UpdateTimers();

            if (!AllowSoftSteering())
            {
                Stop();
                return m_desiredHeading;
            }

            Mover mover = SteerAroundObstacles(dt);

            // When the target changes, the previous one goes on cooldown so it is not picked again
            // right away.
            if (mover != m_softObstacle)
            {
                if (m_softObstacle != null)
                    AddCooldownTimer(m_softObstacle);
            }

            m_softObstacle = mover;

            // check to make sure we ae not steering off the NavMesh
            // note: this check must be done after calling SteerAroundObstacles.
            if (m_softObstacle != null && IsSteeringOffNavMesh(dt, m_desiredHeading))
            {
                // get back to original heading
                m_desiredHeading = desiredHeading;

                // add to cool down
                AddCooldownTimer(m_softObstacle);
            }

            return m_desiredHeading;
        }

        public void Stop()
        {
            m_softObstacle = null;
            m_closestObstacle = null;            
        }

        bool InCooldown(Mover obstacle)
        {
            for (int i = 0; i < MaxTimers; ++i)
            {
                if (m_cooldownTimers[i].Mover == obstacle)
                    return true;
            }

            return false;
        }

        void AddCooldownTimer(Mover obstacle)
        {
            // An obstacle already in a slot is not added again, so its timer is not restarted.
            if (InCooldown(obstacle))
                return;

            for (int i = 0; i < MaxTimers; ++i)
            {
                if (m_cooldownTimers[i].Mover == null)
                {
                    m_cooldownTimers[i].Mover = obstacle;
                    m_cooldownTimers[i].Timer = 1.0f;
                    break;
                }
            }
        }

        public void ResetCooldownTimers()
        {
            for (int i = 0; i < MaxTimers; ++i)
            {
                m_cooldownTimers[i].Mover = null;
                m_cooldownTimers[i].Timer = 0f;
            }            
        }

        public void UpdateTimers()
        {
            for (int i = 0; i < MaxTimers; ++i)
            {
                if (m_cooldownTimers[i].Mover != null)
                {
                    // Timers run on Time.deltaTime rather than the dt passed to UpdateHeading; a
                    // slot frees once its timer drops below zero, about one second after it was
                    // set.
                    m_cooldownTimers[i].Timer -= Time.deltaTime;

                    if (m_cooldownTimers[i].Timer < 0)
                    {
                        m_cooldownTimers[i].Mover = null;
                    }
                }
            }
        }

        /// <summary>  
        /// Steers the mover around obstacles
        /// </summary>

        Mover SteerAroundObstacles(float dt)
        {
            Vector2 newHeading = m_desiredHeading;
			Vector2 moverPos = Math.ToVector2(m_mover.transform.position);

			Mover closestObst = null;
			float closestDist2 = float.MaxValue;
			Vector2 obstMoverDirection = Vector2.zero;
			Vector2 tangent = Vector2.zero;

			Vector2 nextCorner = Math.ToVector2(m_mover.NextCorner);
			Vector2 moverToCorner = nextCorner - moverPos;
			float distToCorner = moverToCorner.magnitude;

            float minDistanceToNearestObstToSoftSteer = float.MaxValue;
            
            // Candidates are the movers in the index range RangeManager returns for this mover's x
            // position; the loop keeps the nearest one that passes every filter below.
            var moverRange = RangeManager.Instance.GetMoverRange(m_mover.transform.position.x, 8f);
            for(int i = moverRange.m_start; i < moverRange.m_end; ++i)
            {
                var mover2 = RangeManager.Instance.GetMover(i);
				
				if (mover2 == null || mover2 == m_mover || !mover2.IsPathingObstacle())
					continue;

                var obst2Loc = Math.ToVector2(mover2.transform.position);

                var moverToObst = (obst2Loc - moverPos);
                var moverToObstNorm = moverToObst.normalized;
                var moverToObstSqrMagnitude = moverToObst.sqrMagnitude;

                // Tracks the nearest moving obstacle that is not itself steering around this
                // mover, for SpreadOut; this runs before the cooldown check, so cooled-down movers
                // still count, and the field keeps its old value when nothing qualifies.
                if (moverToObstSqrMagnitude < minDistanceToNearestObstToSoftSteer
                    && mover2.IsMoving
                    && mover2.SoftSteering.SoftObstacle != m_mover)
                {
                    m_closestObstacle = mover2;
                    minDistanceToNearestObstToSoftSteer = moverToObstSqrMagnitude;
                }

                // if mover is in cool down, don't soft steer yet                
                if (InCooldown(mover2))
                    continue;

                // When the other mover is already steering around this one, it is skipped unless
                // it is in the player faction and this mover is not, so a non-player mover steers
                // around a player mover but not the reverse.
                if(mover2.SoftSteering.SoftObstacle == m_mover)
                {
                    if (!IsPlayerSteerTeam(mover2))
                    {
                        continue;
                    }
                    else if(IsPlayerSteerTeam(mover2))
                    {
                        if(IsPlayerSteerTeam(m_mover))
                        {
                            continue;
                        }
                    }
				}

				// early out if this mover is farther away than current closest.
				if (moverToObstSqrMagnitude > closestDist2)
					continue;

                // early out to prevent moving away from the destination.
                var maxDist = distToCorner + mover2.Radius;
                // Squared distances avoid square roots; an obstacle farther away than the next
                // corner plus its own radius cannot block the stretch before that corner.
                if (moverToObstSqrMagnitude > (maxDist * maxDist))
                {
                    continue;
                }

                // skip obstacles standing on the mover's goal
                if (Onyx.Math.Distance2DSquared(mover2.transform.position, m_mover.Goal) < mover2.Radius * mover2.Radius)
                    continue;

                // early out because the mover is moving away from the obstacle
                if (Vector2.Dot(moverToObstNorm, newHeading) < 0f)
                    continue;

                // find obstacle to the right or left side of mover.
                // tangentLocation specifies which side
				var obstLocation = Math.ToVector2(mover2.transform.position);

                // Projects the obstacle onto the heading line, treating newHeading as a unit
                // vector: the dot product is how far ahead the obstacle's nearest point on that
                // line lies, and tangentLocation is that point.
                var distanceFromObstacleToHeading = Vector2.Dot(newHeading, moverToObst);
				var tangentLocation = moverPos + (newHeading * distanceFromObstacleToHeading);

                var distanceToTangentLocation = (obstLocation - tangentLocation);
                var moverRadius = m_mover.Radius;
                moverRadius *= moverRadius;

				// The sideways offset is tested against this mover's radius only; an obstacle
				// centre outside that squared radius, less a 0.001 margin, is not on a collision
				// course.
				if (distanceToTangentLocation.sqrMagnitude > moverRadius - 0.001f)
					continue;

                var tangentDistanceSquared = distanceToTangentLocation.sqrMagnitude;
                // Line-circle intersection: with radius 1, an obstacle 3 ahead and 0.6 to the side
                // gives pointOnCircle sqrt(1 - 0.36) = 0.8 and a tangent point 2.2 along the
                // heading.
                var pointOnCircle = Mathf.Sqrt(moverRadius - tangentDistanceSquared);

                var intersectionDist = distanceFromObstacleToHeading - pointOnCircle;
                tangent = moverPos + (newHeading * intersectionDist);

                closestObst = mover2;
                closestDist2 = moverToObstSqrMagnitude;
                obstMoverDirection = moverToObstNorm;
            }
            
			if (closestObst == null)
            {
                return null;
            }

			if ((closestObst != m_softObstacle))
			{
				m_turnDirection = CalculateTurnDirection(closestObst, moverPos, newHeading);
			}

			if (m_turnDirection == Mover.TurnDirection.Undecided)
            {
				return null;
            }
							
			Vector2 perpendicular = Vector2.zero;
			// Left rotates the direction to the obstacle 90 degrees counter-clockwise and right
			// rotates it clockwise; for an obstacle at direction (1,0), left gives (0,1).
			if (m_turnDirection == Mover.TurnDirection.Left)
            {
                perpendicular = new Vector2(-obstMoverDirection.y, obstMoverDirection.x);
            }
            else
            {
                perpendicular = new Vector2(obstMoverDirection.y, -obstMoverDirection.x);
            }            
                   
            perpendicular.Normalize();

            var moverDirectionRadius = m_mover.Radius;

			// The new heading aims one mover radius sideways from the tangent point on the chosen
			// side.
			var evadeDestination = tangent + (perpendicular * moverDirectionRadius);

			m_desiredHeading = evadeDestination - moverPos;
			m_desiredHeading.Normalize();

			return closestObst;
        }

		bool IsRight(Vector2 forward, Vector2 offset)
		{
			// Negated 2D cross product of forward and offset: forward (0,1) with offset (1,0)
			// gives 1, so an offset clockwise of forward counts as right.
			return (((-forward.x) * offset.y + (forward.y) * offset.x) > 0);
		}

		// Calculates turn direction based off which side of the direction the obstacle is on,
		// then checks the nav mesh for nav mesh edges that force a turn to the opposite direction.
		Mover.TurnDirection CalculateTurnDirection(Mover obstacle, Vector2 patherPos, Vector2 heading)
		{
			Mover.TurnDirection direction = Mover.TurnDirection.Left;

			Vector2 nextCorner = Math.ToVector2(m_mover.NextCorner);
			Vector2 moverToNextCorner = nextCorner - patherPos;
			Vector2 moverPos = Math.ToVector2(obstacle.transform.position);
			Vector2 moverToMover = (moverPos - patherPos);
			Vector2 obstMoverDirection = moverToMover.normalized;			

			// The side is judged against the direction to the next path corner, not the current
			// heading; an obstacle on the right gives a left turn and one on the left gives a
			// right turn.
			Vector2 forward = moverToNextCorner.normalized;

			// Calc turn Direction
			if (IsRight(forward, obstMoverDirection))
			{
				direction = Mover.TurnDirection.Left;
			}
			else
			{
				direction = Mover.TurnDirection.Right;
			}


			// Turn from Nav Mesh
			NavMeshHit hit;
			var distFromMover = m_mover.Radius;

            Vector2 tangent = Vector2.zero;
            if (direction == Mover.TurnDirection.Left)
            {
                tangent = new Vector2(-obstMoverDirection.y, obstMoverDirection.x);
            }
            else 
            {
                tangent = new Vector2(obstMoverDirection.y, -obstMoverDirection.x);
            }
						
			if (NavMeshUtility.FindClosestEdge(obstacle.transform.position, out hit, obstacle))
			{
                float fdist = hit.distance;

                // Only force turn due to hard edges if close enough
				if (fdist < distFromMover)
				{
					Vector2 reverseTangent = tangent;
					Vector2 normal = Math.ToVector2(hit.normal);				
					float dot = Vector2.Dot(normal, reverseTangent);
					// Mathf.Cos(PI/2) is a tiny float next to zero, so the turn flips when the
					// chosen tangent points against the normal of a nav mesh edge lying within one
					// mover radius of the obstacle.
					if (dot < Mathf.Cos(Mathf.PI/2))
					{
						if (direction == Mover.TurnDirection.Left)
						{
							direction = Mover.TurnDirection.Right;
						}
						else
						{
							direction = Mover.TurnDirection.Left;
						}
					}
				}
			}
			
			// Only Left or Right can come out of this method.
			return direction;
		}
       
        public Vector3 SpreadOut(Vector3 targetPos)
        {
            // We are adjusting the destination possition if it is VERY VERY close to where another mover is located
            // This prevents heros from running to the same spot on top of each other causing extremely ugly bumping as they try to avoid eachother
            // If they were just slightly off, the bumping would be a lot less
            if(m_closestObstacle != null)
            {
                var closestPos = m_closestObstacle.transform.position;
                var subtract = Onyx.Math.Distance2DSquared(targetPos, closestPos);
                var combinedRadius = m_mover.Radius + m_closestObstacle.Radius;
                combinedRadius *= combinedRadius;

                if (subtract < combinedRadius)
                {
                    var moverToDest = Onyx.Math.Subtract2D(targetPos, closestPos);
                    // A target exactly on the obstacle has no direction to push along, so
                    // Vector2.right is used before scaling to NudgeDistance.
                    if (moverToDest.sqrMagnitude > float.Epsilon)
                    {
                        moverToDest.Normalize();
                    }
                    else
                    {
                        moverToDest = Vector2.right;
                    }

                    moverToDest *= SoftSteering.NudgeDistance;

                    targetPos += Math.ToVector3(moverToDest);
                }
            }
            return targetPos;
        }

		bool IsSteeringOffNavMesh(float dt, Vector2 heading)
		{
            Vector2 moverPos = Math.ToVector2(m_mover.transform.position);
            Vector2 nextCorner = Math.ToVector2(m_mover.NextCorner);
		    Vector2 moverToCorner = nextCorner - moverPos;
            moverToCorner.Normalize();

			// A heading that turns too far from the next corner counts as leaving the nav mesh;
			// for unit vectors a dot of 0.3 is roughly 72.5 degrees.
			if (Vector2.Dot(moverToCorner, heading) < 0.3f)
				return true;

            // Get steering distance
            float speed = m_mover.DesiredSpeed * m_mover.SpeedModifier * m_mover.SteeringSpeedModifier;
			speed = Mathf.Max(0f, speed);
			float dist = speed * dt;
			// The probe distance is one step of travel but at least 0.2: speed 4 and dt 0.02 give
			// 0.08, raised to 0.2, so slow movers still test a point ahead.
			if (dist < 0.2f)
			{
				dist = 0.2f;
			}
            
			// Check if new heading is on nav mesh
			var moverPoint = m_mover.transform.position + (Math.ToVector3(heading) * dist);
			var closestPoint = Vector3.zero;

            // Only whether the nav mesh lookup succeeds matters; closestPoint is not read.
            if (!NavMeshUtility.GetPositionOnNavMesh(moverPoint, m_mover, out closestPoint))
			{
				return true;
			}

			return false;
		}
        
		bool IsPlayerSteerTeam(Mover pathingMover)
		{
			// True only when the mover has an AI controller with a non-null faction that is in the
			// player faction.
			var AIDecisionMaker = pathingMover.AIController;
			if(AIDecisionMaker != null)
			{
				var faction = AIDecisionMaker.Faction;
				if(faction != null && faction.IsInPlayerFaction)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Do not soft steer when off screen or about to traverse a nav mesh link.
		/// </summary>
		bool AllowSoftSteering()
		{
            if (!m_mover.IsOnScreen())
            {
                return false;
            }

			int nextCornerIndex = m_mover.NextCornerIndex;
			NavMeshPathInfo info =  m_mover.Path;

			// The bounds check covers paths whose link flags are missing or shorter than the
			// corner index.
			if(info.cornersLink != null && nextCornerIndex < info.cornersLink.Length)
			{
				bool isCornerLink = info.cornersLink[nextCornerIndex];
				if(isCornerLink)
				{
					return false;
				}
			}

			return true;
		}
	}
}
