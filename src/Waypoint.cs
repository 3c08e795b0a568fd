using System.Collections.Generic;
using UnityEngine;
using Onyx;

/// <summary>
/// A point in a level that characters walk to: patrols follow the chain of NextWaypoint, a
/// schedule reserves a waypoint before it walks there, and special waypoints mark places such
/// as where an abducted character is taken. Every enabled waypoint is listed in
/// ActiveWaypoints.
/// </summary>
public class Waypoint : OnyxBehavior
{
	public enum WaypointInteractionType
	{
		None,
		Abduction,
	}

	private static List<Waypoint> s_activeWaypoints = new List<Waypoint>();

	public static List<Waypoint> ActiveWaypoints { get { return s_activeWaypoints; } }

	/// <summary>
	/// The next waypoint of a patrol; null at the end of the chain.
	/// </summary>
	public Waypoint NextWaypoint;

	public WaypointInteractionType InteractionType = WaypointInteractionType.None;

	/// <summary>
	/// A character standing here keeps its ambient behaviour while a conversation runs.
	/// </summary>
	public bool ShouldMaintainAmbientForConversation = false;

	private GameObject m_reservedBy;
	private GameObject m_occupiedBy;

	public bool IsReservedOrOccupied
	{
		get { return m_reservedBy != null || m_occupiedBy != null; }
	}

	/// <summary>
	/// The reserving character arrived: the reservation turns into occupation.
	/// </summary>
	public void Occupy( GameObject character )
	{
		m_occupiedBy = character;
		if ( m_reservedBy == character )
			m_reservedBy = null;
	}

	public void Release( GameObject character )
	{
		if ( m_reservedBy == character )
			m_reservedBy = null;
		if ( m_occupiedBy == character )
			m_occupiedBy = null;
	}

	protected override void OnyxEnable()
	{
		base.OnyxEnable();
		if ( !s_activeWaypoints.Contains( this ) )
			s_activeWaypoints.Add( this );
	}

	protected override void OnyxDisable()
	{
		s_activeWaypoints.Remove( this );
		base.OnyxDisable();
	}
}
