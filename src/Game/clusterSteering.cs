using System.Collections.Generic;
using UnityEngine;
using Onyx;

namespace Game
{
    ///-----------------------------------------------------------------------------

    public class ClusterSteering
    {
        /// <summary>
        /// Shared by every instance as scratch space, so a list is only valid until the next
        /// steering update on any mover clears it.
        /// </summary>
        private static List<Mover> s_clusterList = new List<Mover>();
        private static List<Mover> s_potentialObstacles = new List<Mover>();
        /// <summary>
        /// Side chosen for this update. It is reset to Undecided at the start of every
        /// UpdateHeading call.
        /// </summary>
        private Mover.TurnDirection m_turnDirection = Mover.TurnDirection.Undecided;
        /// <summary>
        /// Side set by ReverseClusterSteering after steering ran off the nav mesh. It overrides the
        /// side chosen each update until ClearForcedTurnDirection runs.
        /// </summary>
        private Mover.TurnDirection m_forcedTurnDirection = Mover.TurnDirection.Undecided;
        /// <summary>
        /// Last update's side, kept so the mover keeps passing the same cluster on the same side
        /// instead of flipping between frames.
        /// </summary>
        private Mover.TurnDirection m_prevTurnDirection = Mover.TurnDirection.Undecided;

        private Mover m_primaryObstacle;
        private Mover m_blockingObstacle;
        private Mover m_castObstacle;
        private bool m_steeredOffPath = false;
        /// <summary>
        /// Counts reversals. At two, the mover stops reversing and is marked blocked.
        /// </summary>
        private int m_reverseCount = 0;

        /// <summary>
        /// Lowest speed multiplier applied right after a steering failure. It ramps back to 1 over
        /// FailSpeedModifyTime seconds.
        /// </summary>
        private const float FailSpeedModifierMin = .3f;
        private const float FailSpeedModifyTime = .7f;
        /// <summary>
        /// Extra clearance added only for the current primary obstacle, so a moving obstacle
        /// already being avoided keeps its side a little longer.
        /// </summary>
        private const float StickyRadiusBuffer = .2f;

        private Mover m_mover = null;

        private Vector3 m_steerEnd = Vector3.zero;
        private Vector3 m_steerIntersection = Vector3.zero;

        private Vector2 m_desiredHeading = Vector2.zero;

        private bool m_clearPathToGoal = false;

        private float m_failSpeedTimer;

        ///-------------------------------------------------------------------------

        public ClusterSteering()
        {
        }

        ///-------------------------------------------------------------------------
            
        public void Initialize(Mover mover)
        {
            m_mover = mover;
        }

        ///-------------------------------------------------------------------------

        public void DrawDebug()
        {
        }

        ///-------------------------------------------------------------------------

        public Vector2 UpdateHeading(float dt, Vector2 desiredHeading)
        {
            // Stored first because SteerAroundCluster overwrites m_desiredHeading, and that field
            // is what gets returned when steering applies.
            m_desiredHeading = desiredHeading;

            // Store off the old direction so we can bounce back
            // if we're not making progress.
            Vector2 oldDirection = m_mover.MovementDirection;
            m_prevTurnDirection = m_turnDirection;
            m_turnDirection = Mover.TurnDirection.Undecided;

            // Runs before any early return, so the slowdown after a failure keeps ramping back
            // even on frames with no obstacles.
            UpdateTimers(dt);

            // Collate the potential obstacles that could
            // affect the pathing of this mover.
            List<Mover> potentialObstacles = GetObstaclesToAvoid();

            // With nothing nearby, all side memory is dropped, so the next encounter decides its
            // side from scratch.
            if (potentialObstacles.Count == 0)
            {
                UpdateNavMeshClear(desiredHeading);
                ClearAllTurnDirections();

                return desiredHeading;
            }

            // Clusters must exist before the cast, because SteerAroundObstacles skips any obstacle
            // without a cluster.
            CreateObstacleClusters(potentialObstacles);

            if (m_forcedTurnDirection != Mover.TurnDirection.Undecided)
            {
                m_turnDirection = m_forcedTurnDirection;
            }

            // Cast a line through the level and see if we hit anything that
            // might convince us we need to go around a cluster.
            Vector2 patherPos = Math.ToVector2(m_mover.transform.position);

            // Casts along the previous movement direction, not the desired heading, so the check
            // follows where the mover is actually going.
            Mover obstacle = SteerAroundObstacles(potentialObstacles, patherPos, oldDirection, true);

            if (obstacle == null)
            {
                // Checks the nav mesh along the old direction, because a cleared path may still
                // leave the mover off the mesh from earlier steering.
                UpdateNavMeshClear(oldDirection);
                return desiredHeading;
            }

            // Verify that there is a clear path from the Mover to
            // the target and any new locations we may have forced
            // it to go to.  This way it won't zigzag.
            if (!UpdatePathingClear(obstacle))
            {
                return desiredHeading;
            }

            // A forced side means a reverse is already in progress, so this call is a repath
            // attempt.
            bool isRepathing = m_forcedTurnDirection != Mover.TurnDirection.Undecided;

            SteerAroundCluster(obstacle, isRepathing);

            return m_desiredHeading;
        }

        ///-------------------------------------------------------------------------

        public void Stop()
        {
            ClearAllTurnDirections();
            m_steeredOffPath = false;
        }

        ///-------------------------------------------------------------------------
            
        public void ClearForcedTurnDirection()
        {
            m_forcedTurnDirection = Mover.TurnDirection.Undecided;
            m_reverseCount = 0;
            m_blockingObstacle = null;
        }

        ///-------------------------------------------------------------------------
            
        public void ClearAllTurnDirections()
        {
            m_steerEnd = Vector3.zero;
            m_steerIntersection = Vector3.zero;

            m_turnDirection = Mover.TurnDirection.Undecided;
            m_prevTurnDirection = Mover.TurnDirection.Undecided;

            m_primaryObstacle = null;
            m_castObstacle = null;

            ClearForcedTurnDirection();
        }

        ///-------------------------------------------------------------------------
            
        private List<Mover> GetObstaclesToAvoid()
        {
            s_potentialObstacles.Clear();

            RangeManager rangeMgr = SingletonBehavior<RangeManager>.Instance;
            // Asks the range manager for movers within 8 units on x. The squared-distance test
            // further down narrows this to a circle of the same radius.
            RangeManager.Data range = rangeMgr.GetMoverRange(m_mover.transform.position.x, 8f);

            for (int i = range.m_start; i < range.m_end; i++)
            {
                Mover mover = rangeMgr.GetMover(i);

                if (mover == null)
                {
                    continue;
                }

                if (mover == m_mover)
                {
                    continue;
                }

                // Ignore things that shouldn't be pathed around.
                if (!mover.IsPathingObstacle())
                {
                    continue;
                }

                Vector2 toObstacle = Math.ToVector2(mover.transform.position) - Math.ToVector2(m_mover.transform.position);
                float toObstacleSqr = toObstacle.sqrMagnitude;

                // The primary obstacle is kept even beyond 8 units, so the mover does not lose
                // track of what it is passing around in the middle of a manoeuvre.
                if (toObstacleSqr > 8.0f * 8.0f && mover != m_primaryObstacle)
                {
                    continue;
                }

                // There's no need to pathfind around the current target.
                if (mover.gameObject == m_mover.AIController.CurrentTarget)
                {
                    continue;
                }

                // Clearing the cluster here is what marks the mover as unassigned for
                // CreateObstacleClusters. It must happen before clustering in every update.
                mover.Cluster = null;
                s_potentialObstacles.Add(mover);
            }

            // Drops references to movers that left the candidate set this update, so later steps
            // never steer around a stale obstacle.
            if (m_primaryObstacle != null && !s_potentialObstacles.Contains(m_primaryObstacle))
            {
                m_primaryObstacle = null;
            }

            if (m_blockingObstacle != null && !s_potentialObstacles.Contains(m_blockingObstacle))
            {
                m_blockingObstacle = null;
            }

            if (m_castObstacle != null && !s_potentialObstacles.Contains(m_castObstacle))
            {
                m_castObstacle = null;
            }

            return s_potentialObstacles;
        }

        /// <summary>
        /// Goes through each mover's list of neighbors and
        /// creates an obstacle cluster if they would block the path
        /// between them.  These clusters are then used to better
        /// avoid groups of movers instead of just individuals.
        /// </summary>
        private int CreateObstacleClusters(List<Mover> obstacles)
        {
            int numClusters = 0;
            // Cluster objects come from a shared pool and are reused, not allocated. This assumes
            // the pool holds at least as many clusters as there are candidates.
            Mover.ObstacleCluster[] clusters = PathFindingManager.ObstacleClusters;

            for (int i = 0; i < obstacles.Count; ++i)
            {
                Mover obstacle = obstacles[i];

                if (obstacle.Cluster != null)
                {
                    continue;
                }

                // Skip movers that the bump controller is handling.
                if (!CanSteerAround(obstacle))
                {
                    continue;
                }

                // The pooled cluster is emptied before reuse, because it may still hold members
                // from another mover's update.
                Mover.ObstacleCluster cluster = clusters[numClusters];
                cluster.Obstacles.Clear();
                numClusters++;

                // Grows the cluster outward from this seed. Every member it reaches gets its
                // Cluster set, so the outer loop skips them afterwards.
                AddObstacleToCluster(obstacles, obstacle, cluster);
            }

            return numClusters;
        }

        /// <summary>
        /// Flood fill. Two obstacles join the same cluster when the gap between them is narrower
        /// than this mover's diameter plus 0.1. For example, with a mover radius of 0.5 and two
        /// obstacles of radius 0.4, they join when their centres are within 0.5+0.5+0.4+0.4+0.1 =
        /// 1.9 units.
        /// </summary>
        private void AddObstacleToCluster(List<Mover> obstacles, Mover obstacle, Mover.ObstacleCluster cluster)
        {
            cluster.Obstacles.Add(obstacle);
            // The cluster is assigned before recursing, so the same obstacle is never added twice
            // and the recursion terminates.
            obstacle.Cluster = cluster;

            float threshold = m_mover.Radius + m_mover.Radius + obstacle.Radius + .1f;
            for (int j = 0; j < obstacles.Count; ++j)
            {
                Mover otherObstacle = obstacles[j];

                if (otherObstacle.Cluster != null)
                {
                    continue;
                }

                float pairThreshold = threshold + otherObstacle.Radius;
                // Compared squared to avoid a square root. The threshold is squared only after the
                // other obstacle's radius has been added.
                pairThreshold *= pairThreshold;
                if (Math.Distance2DSquared(obstacle.transform.position, otherObstacle.transform.position) > pairThreshold)
                {
                    continue;
                }

                // Skip movers that the bump controller is handling.
                if (!CanSteerAround(otherObstacle))
                {
                    continue;
                }

                AddObstacleToCluster(obstacles, otherObstacle, cluster);
            }
        }

        /// <summary>
        /// Looks for a potential obstacles from a start and end position.
        /// </summary>
        private Mover GetPathBlockingObstacle(
                                List<Mover> potentialObstacles,
                                Mover ignoreMover,
                                Vector2 startPos,
                                Vector2 endPos)
        {
            Mover obstacle = null;
            float closestObstacleSqr = float.MaxValue;

            // Measures the length before normalizing. If the start and end points coincide, the
            // direction stays zero and only the distance tests apply.
            Vector2 circleCastDir = endPos - startPos;
            float circleCastDist = circleCastDir.magnitude;
            circleCastDir.Normalize();

            for (int i = 0; i < potentialObstacles.Count; ++i)
            {
                Mover otherObstacle = potentialObstacles[i];

                if (otherObstacle == ignoreMover)
                {
                    continue;
                }

                bool isCastObstacle = otherObstacle == m_castObstacle;

                // Get a vector to the obstacle.
                Vector2 obstaclePos = Math.ToVector2(otherObstacle.transform.position);
                Vector2 toObstacle = obstaclePos - startPos;

                // Skip out if it's not really close to the main line.
                float toObstacleSqr = toObstacle.sqrMagnitude;
                // A coarse reach test: the obstacle must lie within the cast length plus its
                // radius from the start. It also rejects anything farther than the closest hit
                // found so far.
                float radiusSum = circleCastDist + otherObstacle.Radius + .05f;
                radiusSum *= radiusSum;
                if (toObstacleSqr > radiusSum ||
                    toObstacleSqr > closestObstacleSqr)
                {
                    continue;
                }

                // Make sure it's not behind the mover.
                Vector2 toObstacleDir = toObstacle;
                toObstacleDir.Normalize();
                // The current cast obstacle is exempt from the behind test, so an obstacle the
                // mover is already passing is not dropped as it slides alongside.
                if (!isCastObstacle && Vector2.Dot(toObstacleDir, circleCastDir) < 0.0f)
                {
                    continue;
                }

                // Make sure the circle cast would hit it.
                float dot = Vector2.Dot(circleCastDir, toObstacle);
                Vector2 projection = startPos + (circleCastDir * dot);
                Vector2 pointOnRay = obstaclePos - projection;
                float totalRadius = m_mover.Radius + otherObstacle.Radius + .05f;
                totalRadius *= totalRadius;
                // A perpendicular distance under the combined radii plus 0.05 counts as a hit. The
                // 0.001 margin stops exact grazes from counting.
                if (pointOnRay.sqrMagnitude > (totalRadius) - 0.001f)
                {
                    continue;
                }

                // Record the closest obstacle.
                obstacle = otherObstacle;
                closestObstacleSqr = toObstacleSqr;
            }
            
            return obstacle;
        }

        ///<summary>
        // Steers the mover around all potential obstacles
        ///</summary>
        private Mover SteerAroundObstacles(List<Mover> potentialObstacles, Vector2 patherPos, Vector2 heading, bool isInitialCast)
        {
            Mover obstacle = null;

            float closestObstacle = float.MaxValue;
            Vector2 castDir = Vector2.zero;
            Vector2 castStart = Vector2.zero;

            // The next path corner limits how far ahead the initial cast looks.
            Vector2 nextCorner = Math.ToVector2(m_mover.NextCorner);
            Vector2 nextCornerDir = nextCorner - patherPos;
            float nextCornerDist = nextCornerDir.magnitude;

            for (int i = 0; i < potentialObstacles.Count; ++i)
            {
                Mover otherObstacle = potentialObstacles[i];

                // Only clustered obstacles count. Those left out by CanSteerAround are handled
                // elsewhere.
                if (otherObstacle.Cluster == null)
                {
                    continue;
                }
                
                Vector2 obstaclePos = Math.ToVector2(otherObstacle.transform.position);
                Vector2 patherToObstacle = obstaclePos - patherPos;

                // Find the dist to the obstacle  
                Vector2 patherToObstacleDir = (patherToObstacle).normalized;
                float patherToObstacleSqr = patherToObstacle.sqrMagnitude;

                // Only consider obstacles closer than the closest one found so far.
                if (patherToObstacleSqr > closestObstacle)
                {
                    continue;
                }

                // On the initial cast, ignore obstacles beyond the next corner.
                float obstacleDist = nextCornerDist + otherObstacle.Radius + .05f;
                if (isInitialCast && patherToObstacleSqr > obstacleDist * obstacleDist)
                {
                    continue;
                }

                Vector3 obstaclePos3D = otherObstacle.transform.position;
                // Obstacles standing on the goal are ignored, since going around them could never
                // reach it.
                if (Math.Distance2DSquared(obstaclePos3D, m_mover.Goal) < otherObstacle.Radius * otherObstacle.Radius)
                {
                    continue;
                }

                // If this is the initial cast, check behind
                if (isInitialCast)
                {
                    if (Vector2.Dot(patherToObstacleDir, heading) < 0.0f)
                    {
                        continue;
                    }

                }

                // Let's test and see if the obstacle would block the path of the Mover.
                float orthoDist = Vector2.Dot(heading, patherToObstacle);
                Vector2 projection = patherPos + heading * orthoDist;
                Vector2 pointOnHeadingRay = obstaclePos - projection;
                float totalRadius = m_mover.Radius + otherObstacle.Radius + .05f;
                totalRadius *= totalRadius;
                // Only the initial cast requires a true overlap with the heading line. Follow-up
                // casts accept the single obstacle passed in even if it misses.
                if (isInitialCast && pointOnHeadingRay.sqrMagnitude > totalRadius - 0.001f)
                {
                    continue;
                }

                float pointOnHeadingRaySqr = pointOnHeadingRay.sqrMagnitude;
                // Steps back along the heading to where the swept circles first touch. For
                // example, combined radii of 1 (squared, 1) and a lateral offset of 0.6 give
                // sqrt(1 - 0.36) = 0.8 back from the projection. On a non-initial cast the offset
                // can exceed the radii, and the square root then returns NaN.
                float distOnHeadingRay = Mathf.Sqrt(totalRadius - pointOnHeadingRaySqr);
                float castDist = orthoDist - distOnHeadingRay;

                castStart = patherPos + heading * castDist;

                // record this mover as blocking the path and a potential
                // mover to steer against.
                obstacle = otherObstacle;
                closestObstacle = patherToObstacleSqr;
                castDir = patherToObstacleDir;
            }

            if (obstacle == null)
            {
                return null;
            }

            if (isInitialCast)
            {
                // The side is chosen only on the initial cast. Follow-up casts reuse whatever side
                // is already set.
                m_turnDirection = CalculateTurnDirection(obstacle, patherPos, heading);
            }

            if (m_turnDirection == Mover.TurnDirection.Undecided)
            {
                return null;
            }

            // Now check in some more.  We will be tangent to the obstacle,
            // at a radius along the perpendicular direction.
            Vector2 perp = Vector2.zero;
            if (m_turnDirection == Mover.TurnDirection.Left)
            {
                // Left is the counter-clockwise perpendicular of the cast direction and right is
                // the clockwise one. The same convention is used in GenerateCastPosition.
                perp = new Vector2(-castDir.y, castDir.x);
            }
            else
            {
                perp = new Vector2(castDir.y, -castDir.x);
            }

            perp.Normalize();

            float radius = m_mover.Radius;
            // The steer target sits one mover radius to the chosen side of the contact point.
            Vector2 steerToWorldPos = castStart + perp * radius;

            m_steerEnd = Math.ToVector3(steerToWorldPos);
            // The height is taken from the mover, so the target stays in the mover's plane for
            // later 3D use.
            m_steerEnd.y = m_mover.transform.position.y;
            m_steerIntersection = Math.ToVector3(castStart);
            m_steerIntersection.y = m_mover.transform.position.y;
            return obstacle;
        }

        ///<summary>
        // Steers the mover around an obstacle cluster.  This takes the primary
        // hit and an end point and calculates if it needs to steer around the
        // cluster or if it can ignore it and head for the original end position.
        ///</summary>
        private void SteerAroundCluster(Mover primaryObstacle, bool isRepathing)
        {
            Vector2 patherPos = Math.ToVector2(m_mover.transform.position);

            Vector2 castStart = Math.ToVector2(m_steerIntersection);
            Vector2 nextCorner = Math.ToVector2(m_mover.NextCorner);
            Vector2 castEnd = nextCorner;

            Vector2 networkHeading = (castEnd - castStart);
            networkHeading.Normalize();

            m_clearPathToGoal = false;

            // A shortcut straight to the corner is tried only when the corner is not behind the
            // current movement. Otherwise the mover would turn back through the cluster.
            if (Vector2.Dot(m_mover.MovementDirection, networkHeading) >= 0.0f)
            {
                Mover obstacle = GetPathBlockingObstacle(primaryObstacle.Cluster.Obstacles,
                                                    null, castStart, castEnd);

                if (obstacle == null)
                {
                    // No cluster member blocks the line to the corner, so the mover heads straight
                    // for it and the walk around the cluster is skipped.
                    m_steerEnd = m_mover.NextCorner;
                    m_clearPathToGoal = true;
                }
            }

            if (!m_clearPathToGoal)
            {
                s_clusterList.Clear();
                s_clusterList.AddRange(primaryObstacle.Cluster.Obstacles);
                // The primary obstacle is removed so each step of the walk only finds cluster
                // members not yet passed.
                s_clusterList.Remove(primaryObstacle);

                Mover otherObstacle = null;
                Mover lastObstacle = primaryObstacle;

                // Walks around the cluster on the chosen side, hopping to each member that blocks
                // the tangent line. It ends when a line is clear or every member has been used, so
                // it cannot loop forever.
                do
                {
                    // Generate a position to check for other colliding objects
                    // on the other side of the obstacle we currently hit.
                    Vector2 steerToPos = GenerateCastPosition(lastObstacle,
                                                              patherPos,
                                                              m_turnDirection);

                    // Cast from that position again and see if we hit anything else.
                    otherObstacle = GetPathBlockingObstacle(s_clusterList,
                                                            lastObstacle,
                                                            patherPos,
                                                            steerToPos);

                    if (otherObstacle != null)
                    {
                        s_clusterList.Remove(otherObstacle);
                        lastObstacle = otherObstacle;
                    }
                }
                while (otherObstacle != null && s_clusterList.Count > 0);

                m_castObstacle = null;
                // The steer point is recomputed only if the walk moved past the primary obstacle.
                // Otherwise the initial cast's m_steerEnd stands.
                if (lastObstacle != primaryObstacle)
                {
                    m_castObstacle = lastObstacle;
                    SteerAroundLastObstacle(lastObstacle);
                }
            }

            Vector2 dir = Math.ToVector2(m_steerEnd) - patherPos;
            m_desiredHeading = dir;
            m_desiredHeading.Normalize();

            m_primaryObstacle = primaryObstacle;
            m_steeredOffPath = true;

            // Check if the Mover should be done pathing.  If he is close enough
            // to his destination, just end his path at the corner. Only do this 
            // for the final path segment.
            if (m_mover.NextCornerIndex == m_mover.Path.corners.Length - 1 &&
                    m_mover.GetDistanceToNextCorner() <= m_mover.ArrivalDistance)
            {
                m_mover.ReachedGoal = true;
                m_mover.SnapToFinalDestination = false;
                m_mover.Stop();
                return;
            }

            if (IsSteeringOffNavMesh(m_desiredHeading))
            {
                // After two failed reversals the mover is declared surrounded rather than flipping
                // sides forever.
                if (m_reverseCount >= 2)
                {
                    m_mover.SetBlockFlag(Mover.BlockFlag.Cluster);
                    m_mover.PushPathBlockedState(m_primaryObstacle.Cluster.Obstacles, 3f, "Turn Surrounded");
                    m_reverseCount = 0;
                }
                else
                {
                    // The side is reversed after the repath, so the next update tries the other
                    // side with a fresh path.
                    m_mover.RecalculatePath(false);
                    ReverseClusterSteering(primaryObstacle);
                    m_steeredOffPath = false;
                }

                // Every failure, whether reversed or blocked, starts the slowdown ramp.
                m_failSpeedTimer = FailSpeedModifyTime;
            }
        }

        ///<summary>
        // Given the last cast from an obstacle caught while casting the path,
        // we steer around that obstacle.
        ///</summary>
        private void SteerAroundLastObstacle(Mover lastObstacle)
        {
            // The shared list is reused to hold just one obstacle, so the cluster walk's contents
            // are gone after this call.
            s_clusterList.Clear();
            s_clusterList.Add(lastObstacle);

            // Steer around the last obstacle along the direction from the mover to it.
            Vector2 dir = Math.Subtract2D(lastObstacle.transform.position, m_mover.transform.position);
            dir.Normalize();

            Vector2 moverPos = Math.ToVector2(m_mover.transform.position);
            // A non-initial cast keeps the side chosen earlier and rewrites m_steerEnd to pass the
            // last obstacle.
            SteerAroundObstacles(s_clusterList, moverPos, dir, false);
        }

        ///<summary>
        // Starts steering the mover in the opposite direction;  This can help
        // when the mover can only squeak by one side of an obstacle.
        ///</summary>
        private void ReverseClusterSteering(Mover primaryObstacle)
        {
            m_reverseCount++;
            m_blockingObstacle = primaryObstacle;

            // Undecided is also treated as not Left, so the forced side becomes Left in that case.
            if (m_turnDirection == Mover.TurnDirection.Left)
            {
                m_forcedTurnDirection = Mover.TurnDirection.Right;
            }
            else
            {
                m_forcedTurnDirection = Mover.TurnDirection.Left;
            }
        }

        ///<summary>
        // Check if we are steering off the nav mesh.
        ///</summary>
        private bool IsSteeringOffNavMesh(Vector2 heading)
        {
            Vector2 patherPos = Math.ToVector2(m_mover.transform.position);
            float radius = m_mover.Radius;
            // Probes one mover radius ahead along the heading.
            Vector2 testPos = patherPos + heading * radius;
            Vector2 nextCorner = Math.ToVector2(m_mover.NextCorner);

            // Limit how far the mover tests its new position against
            // the NavMesh when the test point lies beyond the next corner.
            Vector2 pathMoverToTestPos = testPos - patherPos;
            Vector2 pathMoverToCorner = nextCorner - patherPos;

            Vector2 dirMoverToTestPos = pathMoverToTestPos.normalized;
            float testPosDist = pathMoverToTestPos.magnitude;
            if (testPosDist * testPosDist > pathMoverToCorner.sqrMagnitude)
            {
                pathMoverToTestPos = nextCorner - patherPos;
                pathMoverToTestPos.Normalize();
                if (Vector2.Dot(dirMoverToTestPos, pathMoverToTestPos) > 0.0f)
                {
                    // When the probe passes the corner and the corner lies ahead, the probe
                    // distance is limited to the distance to the corner.
                    testPosDist = pathMoverToCorner.magnitude;
                }
            }

            Vector3 dirOnPath3D = Math.ToVector3(dirMoverToTestPos);
            Vector3 moverPos3D = Math.ToVector3(patherPos);
            Vector3 testPos3D = moverPos3D + dirOnPath3D * testPosDist;

            // Have the vertical distance be as tight as possible.  We need
            // the vertical separately because we test against the NavMesh
            // as a 3D point.
            Vector3 verticalTestPos = m_mover.transform.position;
            // Measures height tolerance against the primary obstacle when there is one, allowing
            // for small slopes between the mover and what it passes.
            Vector3 verticalAnchor = (m_primaryObstacle != null) ? m_primaryObstacle.transform.position : m_mover.transform.position;
            moverPos3D.y = verticalTestPos.y;
            testPos3D.y = moverPos3D.y;

            // We need to factor in vertical distance differences because navmeshes
            // are 3D space and we pass in world positions.
            float diff = Mathf.Abs(testPos3D.y - verticalAnchor.y);
            float vertDist = 0.001f + diff;
            // The vertical search is capped at 0.1, so probes onto clearly different floor heights
            // fail.
            vertDist = Mathf.Min(vertDist, 0.1f);

            if (!NavMeshUtility.IsPositionOnNavMesh(
                                    testPos3D, m_mover.NavMeshAreaMask, vertDist))
            {
                return true;
            }

            return false;
        }

        private bool IsRight(Vector2 forward, Vector2 offset)
        {
            // The sign of the 2D cross product. A positive value means the offset is to the right
            // of forward.
            return (-forward.x * offset.y + forward.y * offset.x) > 0.0f;
        }

        private bool UpdatePathingClear(Mover obstacle)
        {
            if (m_mover.NavigationBlocked && obstacle != null)
            {
                // Tries to repath once before declaring the mover blocked by this obstacle's
                // cluster.
                m_mover.UpdatePath();

                if (m_mover.NavigationBlocked)
                {
                    m_mover.SetBlockFlag(Mover.BlockFlag.Cluster);
                    m_mover.PushPathBlockedState(obstacle.Cluster.Obstacles, 3f, "A* Blocked");

                    return false;
                }
            }

            return true;
        }

        private void UpdateTimers(float dt)
        {
            if (m_failSpeedTimer > 0.0f)
            {
                // Goes from 0 to 1 as the timer runs down. For example, with 0.35 seconds left,
                // the value is 0.5 and the modifier is lerp(0.3, 1, 0.5) = 0.65.
                float lerpTime = (FailSpeedModifyTime - m_failSpeedTimer) / FailSpeedModifyTime;
                lerpTime = Mathf.Min(lerpTime, 1.0f);

                float lerpToModifier = Mathf.Lerp(FailSpeedModifierMin, 1.0f, lerpTime);
                // Takes the minimum, so other systems that lowered the speed this update are not
                // raised by this ramp.
                m_mover.SteeringSpeedModifier = Mathf.Min(lerpToModifier, m_mover.SteeringSpeedModifier);

                m_failSpeedTimer -= dt;
            }
        }

        ///-------------------------------------------------------------------------

        /// <summary>
        /// Check that the steering path off the navmesh isn't used any longer.
        /// Done in a decoupled manner from the path network steering to avoid
        /// 1-frame jitters back and forth on the navmesh's boundaries.
        /// </summary>
        private bool UpdateNavMeshClear(Vector2 heading)
        {
            if (m_steeredOffPath && IsSteeringOffNavMesh(heading))
            {
                m_mover.RecalculatePath(false);
                m_steeredOffPath = false;

                return false;
            }

            return true;
        }

        private Mover.TurnDirection CalculateTurnDirection(Mover obstacle, Vector2 patherPos, Vector2 heading)
        {
            Vector2 patherHeading = m_mover.MovementDirection;
            Vector2 otherHeading = obstacle.MovementDirection;
            Vector2 otherPos = Math.ToVector2(obstacle.transform.position);

            // Side memory only applies while passing the same cluster. A new cluster means the
            // side is decided again.
            bool diffCluster = m_primaryObstacle == null || 
                                obstacle.Cluster != m_primaryObstacle.Cluster;
            bool moving = obstacle.IsMoving && obstacle.Speed > 0.0f;

            if (m_turnDirection == Mover.TurnDirection.Undecided)
            {
                if (moving)
                {
                    Vector2 dir = otherPos - patherPos;
                    float distSqr = dir.sqrMagnitude;
                    dir.Normalize();

                    // Give a little bit of buffer to help stick to paths and not jitter.
                    float adjDist = m_mover.Radius + obstacle.Radius + .05f;

                    if (obstacle == m_primaryObstacle)
                    {
                        adjDist += StickyRadiusBuffer;
                    }

                    adjDist *= adjDist;

                    float dot = Vector2.Dot(patherHeading, otherHeading);

                    // If they are moving the same way we are, pick a side
                    // to avoid conflicts.
                    if (dot > .5f)
                    {
                        if (m_prevTurnDirection != Mover.TurnDirection.Undecided &&
                            !diffCluster)
                        {
                            m_turnDirection = m_prevTurnDirection;
                        }
                        else
                        {
                            dot = Vector2.Dot(dir, patherHeading);

                            // Check which side they are on if we're close enough.
                            if (dot > 0 && distSqr < adjDist)
                            {
                                if (IsRight(patherHeading, dir))
                                {
                                    // The obstacle is on the right, so the mover passes on the
                                    // left, and the reverse below.
                                    m_turnDirection = Mover.TurnDirection.Left;
                                }
                                else
                                {
                                    m_turnDirection = Mover.TurnDirection.Right;
                                }
                            }
                        }

                    }
                    else
                    {
                        // Otherwise, left by default.
                        m_turnDirection = Mover.TurnDirection.Left;
                    }
                }
            }

            // If we still aren't sure about the turn dir and we have a previous
            // one, use it.
            if (m_turnDirection == Mover.TurnDirection.Undecided &&
                m_prevTurnDirection != Mover.TurnDirection.Undecided &&
                !diffCluster)
            {
                m_turnDirection = m_prevTurnDirection;
            }

            // Calculate the estimated radii of each obstacle to step around.
            if (m_turnDirection == Mover.TurnDirection.Undecided && !moving)
            {
                float leftMass = 0.0f;
                float rightMass = 0.0f;
                
                // For a stationary obstacle, the mover goes around the lighter side of the
                // cluster. Total radius on each side of the desired heading stands in for how much
                // there is to walk around.
                for (int i = 0; i < obstacle.Cluster.Obstacles.Count; ++i)
                {
                    Mover otherObstacle = obstacle.Cluster.Obstacles[i];

                    Vector2 otherObstaclePos = Math.ToVector2(otherObstacle.transform.position);
                    Vector2 dir = otherObstaclePos - patherPos;
                    dir.Normalize();

                    if (IsRight(m_mover.DesiredHeading, dir))
                    {
                        rightMass += otherObstacle.Radius;
                    }
                    else
                    {
                        leftMass += otherObstacle.Radius;
                    }
                }

                if (leftMass > 0.0f || rightMass > 0.0f)
                {
                    // Ties go Left.
                    if (leftMass > rightMass)
                    {
                        m_turnDirection = Mover.TurnDirection.Right;
                    }
                    else
                    {
                        m_turnDirection = Mover.TurnDirection.Left;
                    }
                }
            }

            if (m_turnDirection == Mover.TurnDirection.Undecided)
            {
                // A final fallback, so callers never receive Undecided from this method.
                m_turnDirection = Mover.TurnDirection.Left;
            }

            return m_turnDirection;
        }

        ///-------------------------------------------------------------------------

        /// <summary>
        /// If we get bumped prior to getting near an obstacle and this
        /// mover has to push up against it and move it to a final position
        /// we shouldn't trigger that.  Dissuade pressing against obstacles
        /// unless we absolutely must.
        /// </summary>
        public Vector3 SpreadOut(Vector3 targetPos)
        {
            if (m_primaryObstacle != null)
            {
                Vector2 testPos = Math.ToVector2(targetPos);
                Vector2 obstaclePos = Math.ToVector2(m_primaryObstacle.transform.position);
                Vector2 d2 = obstaclePos - testPos;
                float distSqr = d2.sqrMagnitude;
                float threshold = m_mover.Radius + m_primaryObstacle.Radius + .05f;
                threshold *= threshold;

                // The target is pushed out only when this obstacle cannot be bumped. Bumpable
                // obstacles are left for the bump steering to push aside.
                if (distSqr < threshold && !m_mover.BumpSteering.CanBumpObstacle(m_primaryObstacle))
                {
                    Vector2 dir = testPos - obstaclePos;
                    dir.Normalize();

                    float dist = m_mover.Radius + m_primaryObstacle.Radius + .05f;
                    // Moves the target onto the contact circle around the primary obstacle, on the
                    // side the target already lay. If the target sits exactly on the obstacle
                    // centre, the direction is zero and the target lands on that centre.
                    Vector2 spreadToPos = obstaclePos + (dir * dist); 
                    Vector3 spreadToPos3D = Math.ToVector3(spreadToPos);
                    spreadToPos3D.y = targetPos.y;

                    return spreadToPos3D;
                }
            }

            return targetPos;
        }

        private Vector2 GenerateCastPosition(Mover obstacle, Vector2 startPos, Mover.TurnDirection turnDirection)
        {
            Vector2 perp = Vector2.zero;
            Vector2 obstaclePos = Math.ToVector2(obstacle.transform.position);
            Vector2 toObstacleDir = obstaclePos - startPos;
            toObstacleDir.Normalize();

            // Now check in some more
            if (m_turnDirection == Mover.TurnDirection.Left)
            {
                perp = new Vector2(-toObstacleDir.y, toObstacleDir.x);
            }
            else
            {
                perp = new Vector2(toObstacleDir.y, -toObstacleDir.x);
            }

            perp.Normalize();

            float dist = m_mover.Radius + obstacle.Radius;
            Vector2 steerToPos = obstaclePos + (perp * dist);

            // Large obstacles curve away from a straight offset, so the tangent point is refined
            // using where the line toward the offset point crosses the obstacle's circle.
            if (obstacle.Radius > m_mover.Radius)
            {
                Vector2 intersection1 = Vector2.zero;
                Vector2 intersection2 = Vector2.zero;

                int numIntersect = GameUtilities.LineCircleIntersection(obstaclePos, obstacle.Radius, startPos, steerToPos, out intersection1, out intersection2);

                if (numIntersect > 0)
                {
                    perp = intersection1 - obstaclePos;
                    perp.Normalize();
                    // The target is pushed one mover radius out from the circle, then one more
                    // radius along the tangent. Note that the tangent's sign here is flipped
                    // relative to the perpendicular used above.
                    Vector2 tangentPoint = intersection1 + (perp * m_mover.Radius);

                    if (m_turnDirection == Mover.TurnDirection.Left)
                    {
                        perp = new Vector2(perp.y, -perp.x);
                    }
                    else
                    {
                        perp = new Vector2(-perp.y, perp.x);
                    }

                    steerToPos = tangentPoint + (perp * m_mover.Radius);
                }
            }

            return steerToPos;
        }
        private bool CanSteerAround(Mover obstacle)
        {
            // Movers that the bump controller is handling should be pushed aside.
            if (m_mover.BumpSteering.CanBumpObstacle(obstacle))
            {
                return false;
            }

            // We don't need to steer around people in stealth mode.  The visual indication
            // makes it clear when you can walk by or walk into them.
            if (Stealth.IsInStealthMode(obstacle.gameObject, false))
            {
                return false;
            }

            return true;
        }
    }
}
