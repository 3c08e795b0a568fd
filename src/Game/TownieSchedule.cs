using System.Collections.Generic;
using UnityEngine;

namespace Game
{
	/// <summary>
	/// A town dweller's round: a list of waypoints visited in order, each for a set time. The
	/// character reserves the current waypoint, waits there while CurrentWaypointTime counts down
	/// and then moves on; the round is complete after the last waypoint.
	/// </summary>
	public class TownieSchedule
	{
		private List<Waypoint> m_waypoints = new List<Waypoint>();
		private int m_currentIndex;
		private float m_currentWaypointTime;

		public Waypoint CurrentWaypoint
		{
			get { return ( m_currentIndex >= 0 && m_currentIndex < m_waypoints.Count ) ? m_waypoints[m_currentIndex] : null; }
		}

		/// <summary>
		/// The time left to stay at the current waypoint; above zero only while the character is
		/// there.
		/// </summary>
		public float CurrentWaypointTime { get { return m_currentWaypointTime; } }

		public bool IsComplete { get { return m_currentIndex >= m_waypoints.Count; } }

		/// <summary>
		/// Counts the wait down; when it runs out the waypoint is released and the next one
		/// becomes current.
		/// </summary>
		public void Update( GameObject character, float deltaTime )
		{
			if ( m_currentWaypointTime <= 0f )
				return;
			m_currentWaypointTime -= deltaTime;
			if ( m_currentWaypointTime <= 0f )
			{
				m_currentWaypointTime = 0f;
				if ( CurrentWaypoint != null )
					CurrentWaypoint.Release( character );
				++m_currentIndex;
			}
		}
	}
}
