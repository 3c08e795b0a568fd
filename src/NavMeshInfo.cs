/*
 * Keeps a scene-wide copy of off-mesh areas and links and answers movement queries against it.
 * Initialize flattens the links of every area into one array, each link keeping the index of its
 * area, and stores a position-only summary of each area; both arrays are serialized. The static
 * methods route to the singleton and return false or null when no instance exists. Link lookups
 * match endpoints by distance. Area lookups project a mover onto an entrance edge, map it to the
 * matching spot on the exit edge, then adjust the spot if another mover is in the way.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using Game;
using Game.GameData;
using static Game.GUIHelper;

public class NavMeshInfo : Onyx.SingletonBehavior<NavMeshInfo>
{
	#region Fields

	[SerializeField, HideInInspector]
	private OffMeshAreaInfo[] m_offMeshAreas;

	/// <summary>
	/// Links of all areas in area order; the AreaIndex of each entry points back into
	/// m_offMeshAreas.
	/// </summary>
	[SerializeField, HideInInspector]
	private OffMeshLinkInfo[] m_offMeshLinks;

	#endregion // Fields

	#region Constants

	/// <summary>
	/// Compared against squared distances, so an endpoint matches when it is within 0.5 units.
	/// </summary>
	private const float LinkCornerMaxDistanceSq = 0.5f * 0.5f;

	#endregion // Constants


	#region Initialization

	/// <summary>
	/// The first pass counts links so both arrays are sized exactly; the second fills them, with
	/// offMeshLinkIndex running across all areas. For areas with 2 and 3 links, links 0-1 get
	/// AreaIndex 0 and links 2-4 get AreaIndex 1. Calling this again replaces both arrays.
	/// </summary>
	public void Initialize( OffMeshArea[] offMeshAreas )
	{
		var offMeshAreaCount = offMeshAreas.Length;
		var offMeshLinkCount = 0;
		for ( var i = 0; i < offMeshAreas.Length; i++ )
		{
			offMeshLinkCount += offMeshAreas[i].Links.Length;
		}

		m_offMeshAreas = new OffMeshAreaInfo[offMeshAreaCount];
		m_offMeshLinks = new OffMeshLinkInfo[offMeshLinkCount];

		var offMeshLinkIndex = 0;
		for ( var offMeshAreaIndex = 0; offMeshAreaIndex < offMeshAreaCount; offMeshAreaIndex++ )
		{
			var offMeshArea = offMeshAreas[offMeshAreaIndex];

			// Only the four edge corners and the direction flag are kept, not the source object.
			m_offMeshAreas[offMeshAreaIndex] = new OffMeshAreaInfo(
				offMeshArea.StartSideLeft,
				offMeshArea.StartSideRight,
				offMeshArea.EndSideLeft,
				offMeshArea.EndSideRight,
				offMeshArea.BiDirectional );
			foreach ( var offMeshLink in offMeshArea.Links )
			{
				m_offMeshLinks[offMeshLinkIndex] = new OffMeshLinkInfo(
					offMeshAreaIndex,
					offMeshLink.startTransform.position,
					offMeshLink.endTransform.position,
					offMeshLink.biDirectional );
				offMeshLinkIndex++;
			}
		}
	}

	#endregion // Initialization

	#region Public Static Methods

	public static bool IsOffMeshLink( Vector3 start, Vector3 end )
	{
		if ( Instance == null )
		{
			return false;
		}

		return ( Instance.TryGetOffMeshLink( start, end ) != null );
	}

	public static OffMeshLinkInfo TryGetOffMeshLinkInfo( Vector3 start, Vector3 end )
	{
		if ( Instance == null )
		{
			return null;
		}

		return Instance.TryGetOffMeshLink( start, end );
	}

	/// <summary>
	/// The out value is Vector3.zero whenever the result is false.
	/// </summary>
	public static bool GetOffMeshLinkAdjustedDestination( Vector3 start, Mover mover, out Vector3 adjustedDestination )
	{
		if ( Instance == null )
		{
			adjustedDestination = Vector3.zero;
			return false;
		}

		return Instance.AdjustOffMeshLinkDestination( start, mover, out adjustedDestination );
	}

	public static OffMeshAreaInfo GetOffMeshAreaInfo( int index )
	{
		if ( Instance == null )
		{
			return null;
		}

		return Instance.GetOffMeshArea( index );
	}

	#endregion // Public Static Methods

	#region Private Methods

	/// <summary>
	/// Linear scan that returns the first link whose start and end lie near the query points; a
	/// bidirectional link also matches the query reversed. Null entries are skipped.
	/// </summary>
	private OffMeshLinkInfo TryGetOffMeshLink( Vector3 start, Vector3 end )
	{
		if ( m_offMeshLinks == null || m_offMeshLinks.Length == 0 )
		{
			return null;
		}

		for ( var i = 0; i < m_offMeshLinks.Length; i++ )
		{
			var offMeshLink = m_offMeshLinks[i];
			if ( offMeshLink == null )
			{
				continue;
			}

			if ( Onyx.Math.Distance2DSquared( start, offMeshLink.Start ) < LinkCornerMaxDistanceSq
					&& Onyx.Math.Distance2DSquared( end, offMeshLink.End ) < LinkCornerMaxDistanceSq )
			{
				return offMeshLink;
			}
			else if ( offMeshLink.BiDirectional
					&& Onyx.Math.Distance2DSquared( start, offMeshLink.End ) < LinkCornerMaxDistanceSq
					&& Onyx.Math.Distance2DSquared( end, offMeshLink.Start ) < LinkCornerMaxDistanceSq )
			{
				return offMeshLink;
			}
		}

		return null;
	}

	/// <summary>
	/// An index out of range, including a negative one, returns null instead of throwing.
	/// </summary>
	private OffMeshAreaInfo GetOffMeshArea( int index )
	{
		if ( index >= 0 && index < m_offMeshAreas.Length )
		{
			return m_offMeshAreas[index];
		}

		return null;
	}

	/// <summary>
	/// Areas are tried in array order, and the first one that produces a destination wins.
	/// </summary>
	private bool AdjustOffMeshLinkDestination( Vector3 start, Mover mover, out Vector3 adjustedDestination )
	{
		for ( var i = 0; i < m_offMeshAreas.Length; i++ )
		{
			var offMeshArea = m_offMeshAreas[i];
			if ( offMeshArea == null )
			{
				continue;
			}

			if ( offMeshArea.GetDestination( start, mover, out adjustedDestination ) )
			{
				return true;
			}
		}

		adjustedDestination = Vector3.zero;
		return false;
	}

	#endregion // Private Methods


	/// <summary>
	/// An off-mesh crossing made of an entrance edge and an exit edge, each given by a left and a
	/// right corner; crossing back from the exit edge is allowed only when bidirectional.
	/// </summary>
	[Serializable]
	public class OffMeshAreaInfo
	{
		#region Fields

		[SerializeField]
		private Vector3 m_startSideLeft;

		[SerializeField]
		private Vector3 m_startSideRight;

		[SerializeField]
		private Vector3 m_endSideLeft;

		[SerializeField]
		private Vector3 m_endSideRight;

		[SerializeField]
		private bool m_biDirectional;

		#endregion // Fields

		#region Initialization

		public OffMeshAreaInfo(
				Vector3 startSideLeft,
				Vector3 startSideRight,
				Vector3 endSideLeft,
				Vector3 endSideRight,
				bool biDirectional )
		{
			m_startSideLeft = startSideLeft;
			m_startSideRight = startSideRight;
			m_endSideLeft = endSideLeft;
			m_endSideRight = endSideRight;
			m_biDirectional = biDirectional;
		}

		#endregion // Initialization

		#region Properties

		public Vector3 StartSideLeft
		{
			get { return m_startSideLeft; }
		}

		public Vector3 StartSideRight
		{
			get { return m_startSideRight; }
		}

		public Vector3 EndSideLeft
		{
			get { return m_endSideLeft; }
		}

		public Vector3 EndSideRight
		{
			get { return m_endSideRight; }
		}

		#endregion // Properties

		#region Methods

		/// <summary>
		/// The end edge is drawn only for bidirectional areas.
		/// </summary>
		public void DrawDebug()
		{
			DrawLine( m_startSideLeft, m_startSideRight, Color.black );
			if ( m_biDirectional )
			{
				DrawLine( m_endSideLeft, m_endSideRight, Color.black );
			}
		}

		/// <summary>
		/// Tries entering from the start edge first, then from the end edge; the reverse attempt
		/// fails at once unless the area is bidirectional.
		/// </summary>
		public bool GetDestination( Vector3 position, Mover mover, out Vector3 destination )
		{
			if ( GetDestination( position, mover, out destination, 1 ) )
			{
				return true;
			}

			if ( GetDestination( position, mover, out destination, -1 ) )
			{
				return true;
			}

			destination = Vector3.zero;
			return false;
		}

		/// <summary>
		/// A direction of 1 keeps the stored edges and -1 swaps entrance and exit; any other value,
		/// or -1 on a one-way area, fails.
		/// </summary>
		private bool GetDestination( Vector3 position, Mover mover, out Vector3 destination, int direction )
		{
			Vector3 startSideLeft;
			Vector3 startSideRight;
			Vector3 endSideLeft;
			Vector3 endSideRight;
			if ( direction == 1 )
			{
				startSideLeft = m_startSideLeft;
				startSideRight = m_startSideRight;
				endSideLeft = m_endSideLeft;
				endSideRight = m_endSideRight;
			}
			else if ( direction == -1 && m_biDirectional )
			{
				startSideLeft = m_endSideLeft;
				startSideRight = m_endSideRight;
				endSideLeft = m_startSideLeft;
				endSideRight = m_startSideRight;
			}
			else
			{
				destination = Vector3.zero;
				return false;
			}

			// Figure out the nearest entrance spot.
			var normalizedDistance = GetClosestPositionOnLineAsNormalizedDistance( startSideLeft, startSideRight, position );
			// normalizedDistance stays unclamped for the overhang check; GetPositionOnLine clamps
			// it, so the entrance point lies on the edge segment itself.
			var entrancePosition = GetPositionOnLine( startSideLeft, startSideRight, normalizedDistance );

			// Make sure we're close.
			var distanceToNearestEntrance = Onyx.Math.Distance2DSquared( position, entrancePosition );

			// Figure out how far outside the entrance we are.
			float overNormalizedDistance;
			// Overhang past the nearer corner, as a fraction of edge width: -0.2 gives 0.2, 1.25
			// gives 0.25, and anything from 0 to 1 gives 0.
			if ( normalizedDistance < 0f )
			{
				overNormalizedDistance = -normalizedDistance;
			}
			else if ( normalizedDistance > 1f )
			{
				overNormalizedDistance = normalizedDistance - 1f;
			}
			else
			{
				overNormalizedDistance = 0f;
			}

			// Figure out the distance from our entrance location to the end of the entrance they're closest to.
			var entranceWidth = Onyx.Math.Distance2D( startSideLeft, startSideRight );
			// Converts the fraction to a distance: a 4-unit edge at 1.25 gives 1 unit, which is
			// rejected if OffMeshAreaMaxHorizontalDistance is under 1. Both limits are compared
			// squared.
			var entranceOverlap = overNormalizedDistance * entranceWidth;

			// Make sure it's within our action bounds horizontally.
			if ( entranceOverlap * entranceOverlap > GlobalGameSettingsGameData.Instance.OffMeshAreaMaxHorizontalDistance * GlobalGameSettingsGameData.Instance.OffMeshAreaMaxHorizontalDistance )
			{
				destination = Vector3.zero;
				return false;
			}

			// Make sure it's within our action bounds in front of them.
			if ( distanceToNearestEntrance > GlobalGameSettingsGameData.Instance.OffMeshAreaMaxForwardDistance * GlobalGameSettingsGameData.Instance.OffMeshAreaMaxForwardDistance )
			{
				destination = Vector3.zero;
				return false;
			}


			// All good.  Move them to the equivalent spot on the exit side.
			var exitPosition = GetPositionOnLine( endSideLeft, endSideRight, normalizedDistance );
			// The same fraction, clamped, is used on the exit edge. A mover 30% of the way along
			// the entrance lands 30% along the exit, at the height of the exit edge's left corner.
			return GetDestination( endSideLeft, endSideRight, exitPosition, mover, out destination );
		}

		/// <summary>
		/// Every path returns true, so only the earlier checks in the caller can reject an area.
		/// </summary>
		private bool GetDestination( Vector3 lineStart, Vector3 lineEnd, Vector3 goalDestination, Mover mover, out Vector3 destination )
		{
			// Is it overlapping with anything?
			if ( !mover.PositionOverlaps( goalDestination, mover, true ) )
			{
				destination = goalDestination;
				return true;
			}

			// Gather up the movers we might be overlapping with.
			s_potentialOverlap.Clear();
			// Static list shared by all areas; it is cleared first so results from a previous call
			// never carry over.
			Mover.GetMoversInRange( s_potentialOverlap, goalDestination, mover.Radius, GlobalGameSettingsGameData.Instance.OffMeshAreaMaxDestinationOffset, mover );

			// Do it.
			if ( s_potentialOverlap.Count == 0 )
			{
				destination = goalDestination;
				return true;
			}

			// Get distance info.
			s_potentialOverlap.Sort( ( Mover moverA, Mover moverB ) =>
			{
				// Sorts nearest to the exit position first, so the loop below tries the closest
				// movers.
				return Onyx.Math.Distance2DSquared( moverA.transform.position, goalDestination ).CompareTo( Onyx.Math.Distance2DSquared( moverB.transform.position, goalDestination ) );
			} );

			// Try to move the 3 closest ones, use the first one that fixes it.
			var checkCount = 3;
			// Up to three nearest movers are tried. For each one, NearestUnoccupiedLocation is
			// asked for a spot around it, and the first spot more than 0.01 units (0.0001 squared)
			// from that mover's position becomes the destination.
			checkCount = Mathf.Min( checkCount, s_potentialOverlap.Count );
			for ( var i = 0; i < checkCount; i++ )
			{
				var resolved = NavMeshUtility.NearestUnoccupiedLocation( s_potentialOverlap[i].gameObject, GlobalGameSettingsGameData.Instance.OffMeshAreaMaxDestinationOffset, mover );
				if ( Onyx.Math.Distance2DSquared( s_potentialOverlap[i].transform.position, resolved ) > 0.0001f )
				{
					destination = resolved;
					return true;
				}
			}

			// If no mover that was tried gives a different spot, the overlapping exit position is
			// used as is.
			destination = goalDestination;
			return true;
		}

		/// <summary>
		/// Projects onto the edge in 2D and returns dot(position - start, end - start) / |end -
		/// start|², so the start corner maps to 0 and the end corner to 1.
		/// </summary>
		private float GetClosestPositionOnLineAsNormalizedDistance( Vector3 lineStart, Vector3 lineEnd, Vector3 position )
		{
			var queryPosition = Onyx.Math.Subtract2D( position, lineStart );
			var lineDirection = Onyx.Math.Subtract2D( lineEnd, lineStart );
			float lineLengthSqr = lineDirection.sqrMagnitude;
			float dotProduct = Vector2.Dot( queryPosition, lineDirection );
			float quarryNormalizedDistance = ( dotProduct / lineLengthSqr );
			return quarryNormalizedDistance;
		}

		/// <summary>
		/// Clamps the fraction to 0..1, interpolates in 2D, and takes the height from lineStart.
		/// </summary>
		private Vector3 GetPositionOnLine( Vector3 lineStart, Vector3 lineEnd, float normalizedDistance )
		{
			normalizedDistance = Mathf.Clamp01( normalizedDistance );
			var destination = Onyx.Math.ToVector3( Onyx.Math.ToVector2( lineStart ) + ( Onyx.Math.Subtract2D( lineEnd, lineStart ) * normalizedDistance ) );
			destination.y = lineStart.y;
			return destination;
		}

		#endregion // Methods


		#region Static Fields

		/// <summary>
		/// Reused across calls so a query does not allocate a new list.
		/// </summary>
		private static List<Mover> s_potentialOverlap = new List<Mover>();

		#endregion // Static Fields
	}

	/// <summary>
	/// A single point-to-point link that keeps the index of its owning area in NavMeshInfo's area
	/// array.
	/// </summary>
	[Serializable]
	public class OffMeshLinkInfo
	{
		#region Fields

		[SerializeField]
		private int m_areaIndex;

		[SerializeField]
		private Vector3 m_start;

		[SerializeField]
		private Vector3 m_end;

		[SerializeField]
		private bool m_biDirectional;

		#endregion // Fields

		#region Initialization

		public OffMeshLinkInfo( int areaIndex, Vector3 start, Vector3 end, bool biDirectional )
		{
			m_areaIndex = areaIndex;
			m_start = start;
			m_end = end;
			m_biDirectional = biDirectional;
		}

		#endregion // Initialization

		#region Properties

		public int AreaIndex
		{
			get { return m_areaIndex; }
		}

		public Vector3 Start
		{
			get { return m_start; }
		}

		public Vector3 End
		{
			get { return m_end; }
		}

		public bool BiDirectional
		{
			get { return m_biDirectional; }
		}

		#endregion // Properties

		#region Methods

		/// <summary>
		/// Draws one arrow for each direction the link allows.
		/// </summary>
		public void DrawDebug()
		{
			DrawArrow( m_start, m_end, Color.black );
			if ( m_biDirectional )
			{
				DrawArrow( m_end, m_start, Color.black );
			}
		}

		#endregion // Methods
	}
}
