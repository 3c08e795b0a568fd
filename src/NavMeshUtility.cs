using UnityEngine;
using System.Collections.Generic;
using UnityEngine.AI;
using Game;
using Onyx;

/// <summary>
/// Utility functions for character movement and nav-mesh layers
/// </summary>
[ExecuteInEditMode]
public class NavMeshUtility : OnyxBehavior
{
	/// <summary>
	/// Both the ring spacing and the radius step are 0.5 world units in NearestUnoccupiedLocation.
	/// </summary>
	private const float PositionScannerIncrement = 0.5f;

	#region Interested NavMesh Areas, their Ids, and their Costs

	/// <summary>
	/// NavMeshAreas and their Ids
	/// </summary>
	static int s_walkableAreaIndex;
	static int s_streetAreaIndex;
	static int s_detectedTrapAreaIndex;
	static int s_flyingAreaIndex;
	static int s_jumpAreaIndex;

	/// <summary>
	/// NavMeshAreas and their layer masks
	/// </summary>
	static int s_walkableAreaMask;
	static int s_streetAreaMask;
	static int s_detectedTrapAreaMask;
	static int s_flyingAreaMask;
	static int s_jumpAreaMask;

	/// <summary>
	/// I've noticed unity can't quite make up it's mind, so I store the base costs to be safe
	/// </summary>
	static float s_walkableAreaCost;
	static float s_streetAreaCost;
	static float s_detectedTrapAreaCost;

	static int s_walkableAreasMask;

	/// <summary>
	/// A preallocated NavMeshPath that can be used to calculate paths without
	/// having to allocate objects.
	/// </summary>
	static NavMeshPath s_navMeshPath;
	public static NavMeshPath PreallocatedNavMeshPath
	{
		get
		{
			if (s_navMeshPath == null)
			{
				s_navMeshPath = new NavMeshPath();
			}
			return s_navMeshPath;
		}
	}
	
	/// <summary>
	/// The temporary results for a nav mesh hit
	/// </summary>
	static NavMeshHit s_tempNavMeshHit;

	/// <summary>
	/// a mask containing all the areas characters can walk onto that can be used when creating raycasts and checking positions
	/// </summary>
	public static int WalkableAreasMask { get { return s_walkableAreasMask; } }

	public static int FlyingAreaMask { get { return s_flyingAreaMask; } }
	public static int JumpAreaMask { get { return s_jumpAreaMask; } }
	public static int DetectedTrapAreaMask { get { return s_detectedTrapAreaMask; } }

	#endregion

	#region Initialization
	protected override void InitializeDefaultValues()
	{
		s_walkableAreaIndex = NavMesh.GetAreaFromName("Walkable");
		s_streetAreaIndex = NavMesh.GetAreaFromName("Street");
		s_detectedTrapAreaIndex = NavMesh.GetAreaFromName("DetectedTrap");
		s_flyingAreaIndex = NavMesh.GetAreaFromName("Fly");
		s_jumpAreaIndex = NavMesh.GetAreaFromName("Jump");
		
		// Each mask is one bit at the area index. If an area name is missing, its index is −1 and
		// the shift does not give a valid bit.
		s_walkableAreaMask = 1 << s_walkableAreaIndex;
		s_streetAreaMask = 1 << s_streetAreaIndex;
		s_detectedTrapAreaMask = 1 << s_detectedTrapAreaIndex;
		s_flyingAreaMask = 1 << s_flyingAreaIndex;
		s_jumpAreaMask = 1 << s_jumpAreaIndex;

		// The costs are read before any biasing, because the setters below rely on them to restore
		// the values.
		s_walkableAreaCost = NavMesh.GetAreaCost(s_walkableAreaIndex);
		s_detectedTrapAreaCost = NavMesh.GetAreaCost(s_detectedTrapAreaIndex);
		s_streetAreaCost = NavMesh.GetAreaCost(s_streetAreaIndex);

		// Walkable, street and trap areas are all walkable. Fly and jump are kept apart.
		s_walkableAreasMask = s_walkableAreaMask | s_streetAreaMask | s_detectedTrapAreaMask;
		
		// The bias starts off only in play mode, so edit mode leaves the project's area costs
		// untouched.
		if (Application.isPlaying)
		{
			SetBiasToUseStreet(false);
			SetBiasToAvoidDetectedTraps(false);
		}
	}
	#endregion
	
	/// <summary>
	/// When the bias is off, streets cost the same as walkable ground, so paths neither seek nor
	/// avoid them.
	/// </summary>
	public static void SetBiasToUseStreet(bool on)
	{
		if(true == on)
		{
			NavMesh.SetAreaCost(s_streetAreaIndex, s_streetAreaCost);
		}
		else
		{
			NavMesh.SetAreaCost(s_streetAreaIndex, s_walkableAreaCost);
		}
	}

	/// <summary>
	/// When the bias is off, known traps cost the same as walkable ground, so paths do not steer
	/// around them.
	/// </summary>
	public static void SetBiasToAvoidDetectedTraps(bool on)
	{
		if (true == on)
		{
			NavMesh.SetAreaCost(s_detectedTrapAreaIndex, s_detectedTrapAreaCost);
		}
		else
		{
			NavMesh.SetAreaCost(s_detectedTrapAreaIndex, s_walkableAreaCost);
		}
	}

	#region Nav Mesh Raycasting and Positioning Wrappers
	public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, Mover mover)
	{
		return NavMesh.SamplePosition(sourcePosition, out hit, maxDistance, mover.NavMeshAreaMask);
	}

	public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int walkableAreaMask)
	{
		return NavMesh.SamplePosition(sourcePosition, out hit, maxDistance, walkableAreaMask);
	}

	/// <summary>
	/// Convenient wrapper around the nav mesh sample position that passes back
	/// the given position if a nav mesh location isn't found.
	/// </summary>
	public static bool SamplePosition(Vector3 sourcePosition, out Vector3 hitPosition, float maxDistance, int walkableAreaMask)
	{
		NavMeshHit hit;
		if (NavMesh.SamplePosition(sourcePosition, out hit, maxDistance, walkableAreaMask))
		{
			hitPosition = hit.position;
			return true;
		}
		hitPosition = sourcePosition;
		return false;
	}

	public static bool FindClosestEdge(Vector3 sourcePosition, out NavMeshHit hit, Mover mover)
	{
		return NavMesh.FindClosestEdge(sourcePosition, out hit, mover.NavMeshAreaMask);
	}

	public static bool Raycast(Vector3 sourcePosition, Vector3 targetPosition, out NavMeshHit hit, Mover mover)
	{
		return NavMesh.Raycast(sourcePosition, targetPosition, out hit, mover.NavMeshAreaMask);
	}
	
	/// <summary>
	/// Moves the given position to the nav mesh, then does a raycast checked the target position to
	/// the corrected source position beforing translating the hit back to the original source
	/// position
	/// </summary>
	public static bool RaycastSafe(Vector3 sourcePosition, Vector3 targetPosition, Mover mover)
	{
		// do not use IsPositionOnNavMesh because we need an accurate position after translation
		Vector3 translatedPosition = Vector3.zero;
		// if the source is not near the nav mesh, move it onto the nav mesh
		if (!IsPositionOnNavMesh(sourcePosition, mover) && GetPositionOnNavMesh(sourcePosition, mover, out translatedPosition))
		{
			sourcePosition = translatedPosition;
		}
		// if the target is not near the nav mesh, move it onto the nav mesh
		if (!IsPositionOnNavMesh(targetPosition, mover) && GetPositionOnNavMesh(targetPosition, mover, out translatedPosition))
		{
			targetPosition = translatedPosition;
		}

		// A hit counts as clear when it lands within 0.2 of the target in 2D, so blocked ends just
		// short of the target still pass.
		return !Raycast(sourcePosition, targetPosition, out s_tempNavMeshHit, mover) || Math.Distance2DSquared(s_tempNavMeshHit.position, targetPosition) < 0.2f * 0.2f;
	}
	
	/// <summary>
	/// Determines if the mouse position when passed through the main camera
	/// to create a raycast results in a position on the nav mesh
	/// </summary>
	public static bool IsScreenPositionOnNavMesh(Vector3 position, Mover mover)
	{
		// It's possible for there not to be a main camera represented by Camera.main is 
		// none are active in the game yet. This has happened in the GameExplore scene.
		Camera mainCamera = Camera.main;
		if (!mainCamera)
		{
			return false;
		}

		Ray ray = mainCamera.ScreenPointToRay(GameInput.MousePosition);
		RaycastHit raycastHit;
		if (GameUtilities.Raycast(ray, out raycastHit, float.PositiveInfinity, LayerUtility.WalkableLayersMask) &&
			IsPositionOnNavMesh(raycastHit.point, mover))
		{
			return true;
		}
		return false;
	}

	public static bool IsPositionOnNavMesh(Vector3 position, int areaMask, float distanceBuffer = 0.001f)
	{
		NavMeshHit navMeshHit;
		// SamplePosition searches only within 1 unit, so points farther than that from the mesh
		// always fail.
		if (NavMesh.SamplePosition(position, out navMeshHit, 1.0f, areaMask))
		{
			float squaredDistance = Math.Distance2DSquared(position, navMeshHit.position);
			// See if we are close enough to the nav mesh
			if (squaredDistance < distanceBuffer)
			{
				return true;
			}
		}
		return false;
	}

	public static bool IsPositionOnNavMesh(Vector3 position, Mover mover)
	{
		return IsPositionOnNavMesh(position, mover.NavMeshAreaMask, 0.001f);
	}

	/// <summary>
	/// Pass back the position on the nav mesh that lines up with the position in x/z when
	/// looking straight down.  Does a raycast down to find the y position on the nav mesh
	/// then checks that the hit lies on the nav mesh when looking straight down.
	/// Returns false if the position could not be snapped to a 2D nav mesh location and passes
	/// back the given position as-is.
	/// This function is heavy on Raycasts, do not use it every frame.
	/// </summary>
	static bool GetPositionOnNavMesh(Vector2 position, int navMeshLayerMask, int navMeshAreaMask, out Vector3 navMeshPosition)
	{
		RaycastHit raycastHit;
		// The ray starts at height 100000 so that anything lower at this x/z is hit, and it only
		// counts when the hit is also on the mesh areas.
		if (GameUtilities.Raycast(new Ray(new Vector3(position.x, 100000f, position.y), Vector3.down), out raycastHit, float.PositiveInfinity, navMeshLayerMask) &&
			IsPositionOnNavMesh(raycastHit.point, navMeshAreaMask))
		{
			navMeshPosition = raycastHit.point;
			return true;
		}
		navMeshPosition = Math.ToVector3(position);
		return false;
	}

	public static bool GetPositionOnNavMesh(Vector2 position, Mover mover, out Vector3 navMeshPosition)
	{
		return GetPositionOnNavMesh(position, mover.NavMeshLayerMask, mover.NavMeshAreaMask, out navMeshPosition);
	}

	public static bool GetPositionOnNavMesh(Vector3 position, Mover mover, out Vector3 navMeshPosition)
	{
		return GetPositionOnNavMesh(Math.ToVector2(position), mover.NavMeshLayerMask, mover.NavMeshAreaMask, out navMeshPosition);
	}

	public static bool GetPositionOnNavMesh(Vector3 position, int navMeshLayerMask, int navMeshAreaMask, out Vector3 navMeshPosition)
	{
		return GetPositionOnNavMesh(Math.ToVector2(position), navMeshLayerMask, navMeshAreaMask, out navMeshPosition);
	}

	/// <summary>
	/// Used to find the layer below a heightmap point, returns false if there is nowhere
	/// to put the gameplay layer (if raycast from maxheight only hits the heightmap layer)
	/// Note:  same as GameUtilities.GetGroundPosition except for gameplay layer is gotten 
	/// from mover parameter
	/// </summary>
	public static bool GetGroundPosition(Vector3 origin, float maxHeight, float maxDistance, Mover mover, out Vector3 groundPosition)
	{
		RaycastHit raycastHit;
		// Can  we find a location under the source position on the mover layer
		if (GameUtilities.Raycast(origin + Vector3.up * maxHeight, Vector3.down, out raycastHit, maxDistance,
			!mover ? LayerUtility.WalkableLayersMask : mover.NavMeshLayerMask) &&
			raycastHit.rigidbody == null)
		{
			groundPosition = raycastHit.point;
			return true;
		}
		groundPosition = origin;
		return false;
	}

	#endregion

	#region NavMesh Targeting Helpers

	/// <summary>
	/// Get the farthest unoccludied position along a ray in any of 16 possible axes.
	/// </summary>
	public static Vector3 GetFarthestPositionInSight(Vector3 startPosition, float minDistance, float maxDistance, Mover mover)
	{
		// Pick a random rotation offset for DIRECTION_COUNT number of directions around the full 2 Pi unit circle
		float rotationOffset = UnityEngine.Random.Range(0f, 2 * Mathf.PI);
		const int DIRECTION_COUNT = 16;

		float bestDistance = -1;
		Vector3 bestPosition = Vector3.zero;
		for (int i = 0; i < DIRECTION_COUNT; i++)
		{
			// Not useing forms here for readability
			float rotation = rotationOffset + (((float)i / DIRECTION_COUNT) * 2 * Mathf.PI);
			Vector3 direction = new Vector3(Mathf.Cos(rotation), 0, Mathf.Sin(rotation));

			Vector3 destPos = startPosition + direction * maxDistance;

			Raycast(startPosition, destPos, out s_tempNavMeshHit, mover);

			// The raycast result is not checked. An unblocked ray reports the end point at full
			// distance.
			if (s_tempNavMeshHit.distance >= minDistance)
				return s_tempNavMeshHit.position;

			if (s_tempNavMeshHit.distance > bestDistance)
			{
				bestDistance = s_tempNavMeshHit.distance;
				bestPosition = s_tempNavMeshHit.position;
			}
		}
		return bestPosition;
	}

	/// <summary>
	/// Get the position along the path that's furthest away from the mover and 
	/// within NavMesh.  Will return the position along the path if nothing is found.
	/// </summary>
	public static Vector3 GetPositionAlongPath(Vector3 startPosition, Vector3 goalPosition, float maxDistance, Mover mover)
	{
		// Get the direction of goal
		Vector3 normalizedDistance = (goalPosition - startPosition).normalized;

		// Find a spot that is from maxDist that lies on a vector to the goal position
		Vector3 pointOnPath = startPosition + normalizedDistance * maxDistance;
		Vector3 validNavPoint = Vector3.zero;

		// The straight-down snap is tried first. When it fails, the nav mesh raycast stops at the
		// first boundary on the way.
		if (GetPositionOnNavMesh(pointOnPath, mover, out validNavPoint))
			return validNavPoint;

		// Raycast to the path position to make sure we're not beyond an accessible area
		Raycast(startPosition, pointOnPath, out s_tempNavMeshHit, mover);
		return s_tempNavMeshHit.position;
	}

	/// <summary>
	/// Get the position along the start to goal path that is at the max extent and is
	/// not occupied by a Mover
	/// </summary>
	public static Vector3 GetFarthestUnoccupiedPositionAlongPath(Vector3 startPosition, Vector3 goalPosition, float extraSpaceRequired, Mover mover)
	{
		// The occupied list is shared static scratch, so it must be cleared first or spans from an
		// earlier call would block this one.
		s_occupiedDistances.Clear();
		Vector2 start2d = Math.ToVector2(startPosition);
		Vector2 goal2d = Math.ToVector2(goalPosition);

		float requiredClearance = mover.Radius + extraSpaceRequired;

		// Ugh, I hate how many lines there are here, but fp is only 2d and all outputs need to be normalized into a 0-1 extents
		Vector2 movementDirection = goal2d - start2d;
		float movementMagnitude = movementDirection.magnitude;
		// The search range reaches past the goal by the clearance, so movers just beyond the goal
		// are still counted.
		float movementDistance = movementMagnitude + requiredClearance;
		movementDirection = movementDirection.normalized;

		// The direction of the possible shadow areas for each mover
		Vector2 shadowDirection = new Vector2(movementDirection.y, -movementDirection.x);

		// Interested movers will be in the range defined by the x axis of the clearnace extended by the length of the movement
		RangeManager rangeManager = RangeManager.Instance;
		RangeManager.Data moverRange = rangeManager.GetMoverRange(startPosition.x, movementDistance);

		for (int i = moverRange.m_start; i < moverRange.m_end; i++)
		{
			Mover curyMover = rangeManager.GetMover(i);
			// Ignore the asking mover or null movers
			if (curyMover == null || curyMover == mover || !curyMover.gameObject.activeInHierarchy)
				continue;

			if (!curyMover.IsPathingObstacle())
				continue;

			Vector2 toCurrentMover = Math.Subtract2D(curyMover.transform.position, startPosition);
			float toCurrentMoverMagSqr = toCurrentMover.sqrMagnitude;

			// Verify if the other mover is near us (we want to account for their radius as well as ours)
			float otherMoverMaximumDistance = (movementDistance + curyMover.Radius) * (movementDistance + curyMover.Radius);
			if (toCurrentMoverMagSqr > otherMoverMaximumDistance)
				continue;

			// Behind check
			float forwardness = Vector2.Dot(movementDirection, toCurrentMover);
			// A negative dot product means the mover lies behind the start point, so it cannot
			// block any forward distance.
			if (forwardness < 0)
				continue;

			// I stopped reading from Sea of Thieves at this point, I recall not all of this, see link for full contents
			// http://www.gamasutra.com/view/news/178090/Indepth_Collision_avoidance_techniques_in_Sea_of_Thieves.php
			float fullClearance = requiredClearance + curyMover.Radius;

			// The side check, to the left of the mover
			float sideness = Vector2.Dot(toCurrentMover, shadowDirection);
			// Only movers within fullClearance on the shadowDirection side are rejected here. One
			// far off on the other side gives a large negative sideness, passes this check, and
			// leaves a negative value under the square root below.
			if (sideness > fullClearance)
				continue;

			// Get all the remaining values
			float r2 = (fullClearance) * (fullClearance);
			// wTan is half the chord the path line cuts through a circle of radius fullClearance.
			// For example, fullClearance 1 and sideness 0.6 give a half-chord of 0.8. The square
			// root is only real while the absolute sideness is at most fullClearance.
			float wTan = Mathf.Sqrt(r2 - sideness * sideness);
			// proj and endProj are the forward distances where this mover's clearance circle
			// enters and leaves the path line, so the span between them is blocked.
			float proj = (forwardness - wTan);
			float endProj = (forwardness + wTan);

			// Save the blocked out area
			s_occupiedDistances.Add(new Vector2(proj, endProj));
		}

		float restingDistance = 0;
		// The goal distance itself is tried first with no index ignored, so a free goal wins at
		// once unless a later span end is both higher and free, and span ends never exceed the
		// goal distance.
		if(IsDistanceUnoccupied(movementMagnitude, -1))
			restingDistance = movementMagnitude;

		// Find the farthest unblocked x distance
		int invalidOffset;
		float lowerBound, upperBound;
		// Each span end is tested with its own span ignored, because the point sits exactly on
		// that span's border.
		for (invalidOffset = 0; invalidOffset < s_occupiedDistances.Count; invalidOffset++)
		{
			lowerBound = s_occupiedDistances[invalidOffset].x;
			upperBound = s_occupiedDistances[invalidOffset].y;

			// Ignore any distances that are outside the movement path range
			if (upperBound > restingDistance && upperBound < movementMagnitude && IsDistanceUnoccupied(upperBound, invalidOffset))
				restingDistance = upperBound;
			else if(lowerBound > restingDistance && lowerBound < movementMagnitude && IsDistanceUnoccupied(lowerBound, invalidOffset))
				restingDistance = lowerBound;
		}

		// Return if there is no good position, or if no movement is required
		if(restingDistance == 0)
			return startPosition;
		if(restingDistance == movementMagnitude)
			return goalPosition;

		Vector2 restSpot2d = start2d + restingDistance * movementDirection;
		// Use the start position for now
		Vector3 restSpot3d = new Vector3(restSpot2d.x, startPosition.y, restSpot2d.y);

		Vector3 groundPosition = Vector3.zero;
		if (GetGroundPosition(restSpot3d, 20, 30, mover, out groundPosition))
		{
			restSpot3d = groundPosition;
		}

		return restSpot3d;
	}

	/// <summary>
	/// List of computed occluded distances with x:distance to proj, y: the bounds of the occluded area while computing the targetting
	/// </summary>
	private static List<Vector2> s_occupiedDistances = new List<Vector2>();

	/// <summary>
	/// Returns true if the distance supplied does not fall into any of the occluded distance areas
	/// </summary>
	private static bool IsDistanceUnoccupied(float distance, int ignoreIndex)
	{
		int curyIndex;
		for (curyIndex = 0; curyIndex < s_occupiedDistances.Count; curyIndex++)
		{
			if (curyIndex == ignoreIndex)
				continue;
			
			if (distance > s_occupiedDistances[curyIndex].x && distance < s_occupiedDistances[curyIndex].y)
				return false;
		}

		return true;
	}

	/// <summary>
	/// Get the best position around the target object that is the furtherst distant
	/// from the other movers and closest to the mover and is on the NavMesh.  
	/// "result" is only valid if this function returns true.
	/// Returns false if no position is found
	/// </summary>
	static private bool NearestUnoccupiedPositionAdjacentToObject(GameObject goal, Mover mover, out Vector3 result)
	{
		// Both the angle list and the overlap list are shared static scratch and are cleared here,
		// so calls must not overlap or nest.
		s_occupiedAngles.Clear();

		Vector3 goalPosition = goal.transform.position;

		float goalRadius = 0;
		Mover goalMover = goal.GetComponent<Mover>();
		ISelectionCircle circle = goal.GetComponent<ISelectionCircle>();
		if (circle != null)
			goalRadius = circle.Radius;
	
		s_potentialOverlap.Clear();
		// The overlap sphere must account for the radius of the mover that we're trying to find a good location for
		// add a buffer for overlap checks that are on the same track
		Mover.GetMoversInRange(s_potentialOverlap, goalPosition, goalRadius, mover.Radius * 2f + 0.05f, mover);

		// Remove the goal from the results if it is in the movers
		s_potentialOverlap.Remove(goalMover);

		Vector2 goalPosition2d = Math.ToVector2(goalPosition);
		Vector2 moverPosition2d = Math.ToVector2(mover.transform.position);

		float collisionSumRad = goalRadius;
		float moverRadius = mover.Radius;

		// Direction from the goal to the mover
		Vector2 normalizedDistanceFromGoalToMover = (moverPosition2d - goalPosition2d).normalized;

		// Each potential overlap, find the angle of intersection with the mover goal collision sum radius
		// Calculate the arguments to law of cosines function to find the angles
		int index;
		Mover potentialOverlapMover;
		Vector2 curyMoverPosition2d, normalizedFromGoalToCurMover;
		float curyMoverRadius, angleBetweenTwoVectors2d, radiusFromIntersectionCircle;
		float angularOffset, minimumOffsetOfAngle, maximumOffsetOfAngle;
		for (index = 0; index < s_potentialOverlap.Count; index++)
		{
			// Gotta get our ducks in a row
			potentialOverlapMover = s_potentialOverlap[index];

			curyMoverPosition2d = Math.ToVector2(potentialOverlapMover.transform.position);
			curyMoverRadius = potentialOverlapMover.Radius;

			// Make sure we are facing a normalized vector between the goal and the other mover
			normalizedFromGoalToCurMover = curyMoverPosition2d - goalPosition2d;
			// early out if this vector is wrong
			float distanceBetweenGoalAndCurMover = normalizedFromGoalToCurMover.sqrMagnitude;
			// Movers farther from the goal than this sum of radii cannot reach the ring of
			// standing spots.
			if (distanceBetweenGoalAndCurMover > (collisionSumRad + moverRadius + moverRadius + curyMoverRadius) * (collisionSumRad + moverRadius + moverRadius + curyMoverRadius))
				continue;

			float curyMag = normalizedFromGoalToCurMover.magnitude;
			// Avoid x/0 sorts of situation, this im pretty sure is covered by the above and can never happen.
			if (curyMag > 0)
			{
				// normalize the direction first a-la x/mag(x)
				normalizedFromGoalToCurMover /= curyMag;

				// Law of cosines on getting the around between the mover and the goal
				float xx = ((curyMag * curyMag) + ((collisionSumRad + moverRadius) * (collisionSumRad + moverRadius)) - ((moverRadius + curyMoverRadius) * (moverRadius + curyMoverRadius))) / (2 * curyMag);

				// Get the angle of the first turn side (interesction of the line to the desired target mover to the target mover)
				angleBetweenTwoVectors2d = Mathf.Deg2Rad * Vector2.Angle(normalizedDistanceFromGoalToMover, normalizedFromGoalToCurMover);
				Vector3 cross = Vector3.Cross(normalizedDistanceFromGoalToMover, normalizedFromGoalToCurMover);
				// The sign of the cross product's z picks clockwise or counter-clockwise, which
				// turns the unsigned angle into a signed one.
				radiusFromIntersectionCircle = angleBetweenTwoVectors2d * (cross.z > 0 ? -1 : 1);

				// get the new angles
				angularOffset = Mathf.Acos(xx / (collisionSumRad + moverRadius));

				// Save the angles as blocked out zones starting with clockwise
				minimumOffsetOfAngle = ClampAngle(radiusFromIntersectionCircle - angularOffset);
				maximumOffsetOfAngle = ClampAngle(radiusFromIntersectionCircle + angularOffset);

				s_occupiedAngles.Add(new Vector2(minimumOffsetOfAngle, maximumOffsetOfAngle));
			}
		}

		float thetaFromGoalToMover = Mathf.Deg2Rad * Vector2.Angle(Vector2.right, normalizedDistanceFromGoalToMover);
		Vector3 crossval = Vector3.Cross(Vector2.right, normalizedDistanceFromGoalToMover);
		// This is the absolute heading from the goal toward the mover. Ring angles are offsets
		// from it, so offset 0 is the spot on the mover's side.
		float directionFromGoalToMover = thetaFromGoalToMover * (crossval.z > 0 ? -1 : 1);
		float distanceFromGoalToBorder = collisionSumRad + moverRadius;

		bool validPositionAround = false;
		Vector3 bestSpot = Vector3.zero;
		float bestTheta = 0;

		// Early out by testing 0 Degrees (right back on the facing direction which is directionFromGoalToMover)
		Vector3 possibleSpotWhenNoOccludedAreas;
		// When offset 0 is free and on the mesh, it is the shortest detour and is taken without
		// scanning.
		if (IsAngleUnoccupied(0, -1) && IsAngleValid(goalPosition, distanceFromGoalToBorder, directionFromGoalToMover, mover, out possibleSpotWhenNoOccludedAreas))
		{
			bestSpot = possibleSpotWhenNoOccludedAreas;
			bestTheta = 0;

			validPositionAround = true;
		}
		// No early out, continue on and look at every other angle possible
		else
		{
			// It is possible that there were no occluded areas (the nav mesh may not have been completely penetrated, but returned 0)
			// Attempt the occluded test next, because odds are there is enough room at the optimal position
			// Calculate the magnitude of the closest angle ot the required angle, this is the angle we want to use if the side is valid
			// and always prefer the closest angle for minimum path offset

			Vector3 possibleSpot;
			// Test all the occlude areas first
			int occludedIndex;
			float angleOfStartingOffset, angleOfEndingOffset;
			for (occludedIndex = 0; occludedIndex < s_occupiedAngles.Count; occludedIndex++)
			{
				Vector2 occludedPoints = s_occupiedAngles[occludedIndex];
				angleOfStartingOffset = occludedPoints.x;
				angleOfEndingOffset = s_occupiedAngles[occludedIndex].y;

				// First test if this angle could be a better choice
				if (!validPositionAround || (Mathf.Abs(angleOfStartingOffset) < Mathf.Abs(bestTheta)))
				{
					// if the beginning offset is occupied, attempt to use that one
					if (IsAngleUnoccupied(angleOfStartingOffset, occludedIndex) &&
						IsAngleValid(goalPosition, distanceFromGoalToBorder, directionFromGoalToMover + angleOfStartingOffset, mover, out possibleSpot))
					{
						bestSpot = possibleSpot;
						bestTheta = angleOfStartingOffset;

						validPositionAround = true;
					}
				}

				// Second test if this angle could be a better choice
				if (!validPositionAround || (Mathf.Abs(angleOfEndingOffset) < Mathf.Abs(bestTheta)))
				{
					// if the ending offset is occupied then attempt to use that next
					if (IsAngleUnoccupied(angleOfEndingOffset, occludedIndex) &&
						IsAngleValid(goalPosition, distanceFromGoalToBorder, directionFromGoalToMover + angleOfEndingOffset, mover, out possibleSpot))
					{
						bestSpot = possibleSpot;
						bestTheta = angleOfEndingOffset;

						validPositionAround = true;
					}
				}
			}
		}

		if (validPositionAround)
		{
			result = bestSpot;
			return true;
		}
		else
		{
			result = Vector3.zero;
			return false;
		}
	}

	/**
	 * Clamp the angle to its counterpart on a 2 PI rotation about the angle
	 */
	static float ClampAngle(float angle)
	{
		// This maps the angle into the range from minus pi to plus pi. For example, 4 radians
		// becomes 4 − 2π ≈ −2.28.
		return angle + Mathf.Ceil((-angle - Mathf.PI) / (2 * Mathf.PI)) * 2 * Mathf.PI;
	}

	private static List<Vector2> s_occupiedAngles = new List<Vector2>();

	private static List<Mover> s_potentialOverlap = new List<Mover>();

	private static bool IsAngleUnoccupied(float angle, int ignoreIndex)
	{
		for (int i = 0; i < s_occupiedAngles.Count; ++i)
		{
			if(i == ignoreIndex)
				continue;

			// A span whose start is greater than its end wraps past ±pi, so it is blocked outside
			// the two values rather than between them.
			if (s_occupiedAngles[i].x > s_occupiedAngles[i].y)
			{
				if ( (angle > s_occupiedAngles[i].x) || (angle < s_occupiedAngles[i].y) )
					return false;
			}
			else
			{
				if ( (angle > s_occupiedAngles[i].x) && (angle < s_occupiedAngles[i].y) )
					return false;
			}
		}

		return true;
	}

	static bool IsAngleValid(Vector3 center, float radius, float angle, Mover mover, out Vector3 adjustedPosition)
	{
		Vector3 position = center + (Quaternion.AngleAxis(Mathf.Rad2Deg * angle, Vector3.up) * Vector3.right) * radius;

		return GetPositionOnNavMesh(position, mover, out adjustedPosition);
	}

	/// <summary>
	/// Get the nearest unoccupied location to the target object, attempts to position the mover as closely to the object as possible
	/// Calculates the maxDistance as the magnitude of the mover, so that it will find a location adjacent to the goal object
	/// </summary>
	public static Vector3 NearestUnoccupiedLocation(GameObject goal, float maxDistance, Mover mover)
	{
		// Try to find a position right next to the goal object
		Vector3 result = Vector3.zero;
		if (NearestUnoccupiedPositionAdjacentToObject(goal, mover, out result))
			return result;

		// Fall back to the old position algorithm that blindly finds the closest spot to the mover (not the goal)
		return NearestUnoccupiedLocation(goal.transform.position, maxDistance, mover);
	}

	/// <summary>
	/// Get the nearest unoccupied position from the start point within the
	/// max distance that has a valid navmesh location.
	/// </summary>
	public static Vector3 NearestUnoccupiedLocation(Vector3 start, float maxDistance, Mover mover)
	{
		// The overlap list is shared with the ring search and is reused here, so it is cleared
		// before it is filled again.
		float movementRadius = mover.Radius;
		s_potentialOverlap.Clear();

		Vector3 onNavMeshPosition;
		// The snapped position replaces start, so every overlap and ring test below is measured
		// from the snapped point.
		bool onNavMesh = GetPositionOnNavMesh(start, mover, out onNavMeshPosition);

		if (onNavMesh)
		{
			start = onNavMeshPosition;
		}

		// Get all the "potentialOverlap" movers, first use the greater number (maxDist)
		// to only get the movers that may obstruct targeting
		Mover.GetMoversInRange(s_potentialOverlap, start, movementRadius, maxDistance, mover);

		// An off-mesh target gets one SamplePosition snap within maxDistance, and that spot is
		// used at once if no one overlaps it.
		if (!onNavMesh)
		{
			// Movement targets are usually close to the nav mesh, and it doesn't matter if they aren't because
			// precise target position is never required as a mover usually stops at the navmesh boundry before
			// reaching the target position.  So here we're trying to snap to the closest nav mesh is the target
			// is not at a good location for some reason
			if (SamplePosition(start, out s_tempNavMeshHit, maxDistance, mover))
			{
				onNavMeshPosition = s_tempNavMeshHit.position;

				// See if it's available
				Mover overlappedMover = GetOverlappedMover(s_potentialOverlap, onNavMeshPosition, movementRadius);
				// If the spot isn't taken and is good that's the answer
				if (overlappedMover == null)
				{
					return onNavMeshPosition;
				}
			}
		}

		// Evaluate the current spot the target is at
		Mover curOverlapping = GetOverlappedMover(s_potentialOverlap, start, movementRadius);
		// Declare here for re-use
		NavMeshPath pathResults = PreallocatedNavMeshPath;
		// No one is overlapping this position, work with what we are given
		if (curOverlapping == null)
		{
			// If we are on the navmesh, the original position is valid to return
			if (onNavMesh)
			{
				return start;
			}
		}
		else
		{
			// See if the item directly in front is open
			Vector2 adirection = Math.Subtract2D( start, curOverlapping.transform.position ).normalized;

			// Had an NaN error once with this on a click fast move
			if( adirection.sqrMagnitude == 0 )
			{
				adirection.x = -1;
			}

			// This is the spot just beyond the overlapping mover on the far side from it, with the
			// sum of both radii plus a 0.05 gap.
			Vector3 possiblePosition = curOverlapping.transform.position + Math.ToVector3((adirection) * (movementRadius + curOverlapping.Radius + 0.05f));

			curOverlapping = GetOverlappedMover(s_potentialOverlap, possiblePosition, movementRadius);
			if (curOverlapping == null)
			{
				// If we're not on the nav mesh, this position is valid because a spot was found that is unoccupied
				// However, we still need a valid position here, so, find it
				if (GetPositionOnNavMesh(possiblePosition, mover, out onNavMeshPosition))
				{
					possiblePosition = onNavMeshPosition;

					// If we were NOT on the navmesh already
					if (!onNavMesh)
						return possiblePosition;

					// Ok even though we found a good position directly in front, we need to make sure it's reachable
					// from where we are.
					if (
						mover.NavMeshCalculatePath(start, possiblePosition, pathResults) &&
						pathResults.status == NavMeshPathStatus.PathComplete
					)
					{
						return possiblePosition;
					}
				}
			}
		}

		// Search around until we find a unoccupied position
		// Claim the starting point is already taken,m in reality it does not matter because the mover
		// Does not stand on the ground
		for (
			float radialDistance = PositionScannerIncrement;
			radialDistance < maxDistance;
			radialDistance += PositionScannerIncrement
		)
		{
			Vector3 nextTryPosition;

			// Calculate the angle step along the radialDistance circle so that
			// neighbouring points are about one scanner increment apart along the arc
			float totalRadialDistanceToWalk = 2 * Mathf.PI * radialDistance;
			float totalPositionCount = totalRadialDistanceToWalk / PositionScannerIncrement;
			float positionIncrementInRadians = (2 * Mathf.PI) / totalPositionCount;

			// Walk around the circle and check all places on the navmesh
			for (
				float angle = 0;
				angle < (2 * Mathf.PI);
				angle += positionIncrementInRadians
			)
			{
				nextTryPosition.x = Mathf.Cos(angle);
				nextTryPosition.y = 0;
				nextTryPosition.z = Mathf.Sin(angle);
				nextTryPosition *= radialDistance;
				nextTryPosition += start;

				curOverlapping = GetOverlappedMover(s_potentialOverlap, nextTryPosition, movementRadius);

				if (curOverlapping == null)
				{
					if (GetPositionOnNavMesh(nextTryPosition, mover, out onNavMeshPosition))
					{
						// Detach the original start point
						nextTryPosition = onNavMeshPosition;
						// If we're not already on the navmesh, return this value
						if (onNavMesh == false)
							return nextTryPosition;

						// Since we are already on a nav mesh, we should make sure that this position is reachable.
						if(
							mover.NavMeshCalculatePath(start, nextTryPosition, pathResults) &&
							pathResults.status == NavMeshPathStatus.PathComplete
						)
						{
							return nextTryPosition;
						}
					}
				}
			}
		}

		// Unable to find anywhere near us, sorry, stay put
		return start;
	}

	/// <summary>
	/// Return the mover in the collection that overlaps the start position with the given radius.
	/// Null if none of them overlap
	/// </summary>
	private static Mover GetOverlappedMover(List<Mover> movers, Vector3 start, float radius)
	{
		for (int curyIndex = 0; curyIndex < movers.Count; ++curyIndex)
		{
			// We really do need to check distance, on account of life being dangerous otherwise
			Mover curyMover = movers[curyIndex];
			// Entries are not null-checked, so the list must hold only live movers.
			float curyDistanceSqr = Math.Distance2DSquared(curyMover.transform.position, start);
			float totalRadiusofRadiusAndMover = curyMover.Radius + radius;
			totalRadiusofRadiusAndMover *= totalRadiusofRadiusAndMover;
			// None of the 2d distance, use square root and stuff
			if (totalRadiusofRadiusAndMover >= curyDistanceSqr)
			{
				return curyMover;
			}
		}

		return null;
	}

	#endregion

	#region Math

	/// <summary>
	/// Return the position closest to the goal along the given line segment
	/// </summary>
	public static Vector2 GetClosestPositionAlongLineSegmentToGoal(Vector3 lineStart, Vector3 lineEnd, Vector3 goal)
	{
		return GetClosestPositionAlongLineSegmentToGoal(Math.ToVector2(lineStart), Math.ToVector2(lineEnd), Math.ToVector2(goal));
	}

	/// <summary>
	/// return the position closest to the goal along the given line segment
	/// </summary>
	public static Vector2 GetClosestPositionAlongLineSegmentToGoal(Vector2 lineStart, Vector2 lineEnd, Vector2 goal)
	{
		// Return minimum distance between line segment vw and point p
		float l2 = (lineEnd - lineStart).sqrMagnitude;  // i.e. |w-v|^2 -  avoid a sqrt
		if (l2 == 0.0) return lineStart; // v == w case\

		// Consider the line extending the segment, parameterized as v + t (w - v).
		// We find projection of point p onto the line. 
		// It falls where t = [(p-v) . (w-v)] / |w-v|^2
		float t = Vector2.Dot(goal - lineStart, lineEnd - lineStart) / l2;
		t = Mathf.Clamp(t, 0, 1);

		// Projection falls on the segment
		return lineStart + t * (lineEnd - lineStart);
	}

	#endregion

	/// <summary>
	/// Returns the pathing distance between the two points
	/// </summary>
	public static float GetPathingDistance(Mover mover, Vector3 start, Vector3 end, bool allowPartialPath)
	{
		if( mover.NavMeshCalculatePath(start, end, PreallocatedNavMeshPath) )
		{
			if( !allowPartialPath &&
				PreallocatedNavMeshPath.status == NavMeshPathStatus.PathPartial )
			{
				return float.MaxValue;
			}

			Vector3[] corners = PreallocatedNavMeshPath.corners;

			// The sum starts from the given start and not from the first corner, then adds the 2D
			// corner-to-corner lengths. Height changes add nothing.
			if( corners.Length > 0 )
			{
				// UCHACK: Using first element hear because it seems that the first element
				// in the corners array isn't actually the "starting point" of the path.  So
				// we're using start instead.
				float distance = Math.Distance2D( start, corners[0] );
				for( int cornerIndex = 1; cornerIndex < corners.Length; cornerIndex++ )
				{
					distance += Math.Distance2D(
						corners[ cornerIndex - 1 ],
						corners[ cornerIndex ]
					);
				}

				return distance;
			}

			// A computed path with no corners counts as length 0.
			return 0;
		}

		return float.MaxValue;
	}

	#region Debugging Functions

	public static void DrawDebug()
	{
	}

	#endregion
}
