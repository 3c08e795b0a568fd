using UnityEngine;
using Onyx;

namespace Game.AI
{
	/// <summary>
	/// At a patrol waypoint: the character stands there a moment, then the patrol turns to the
	/// next waypoint of the chain. At the end of the chain the patrol stays on the last one.
	/// </summary>
	public class UseWaypointState : AIState
	{
		/// <summary>
		/// How long the character stays at each waypoint, in seconds.
		/// </summary>
		private const float PauseDuration = 1f;

		private PatrolParams m_patrolParams;
		private float m_timer;

		public override void Reset()
		{
			base.Reset();
			m_patrolParams = null;
			m_timer = 0f;
		}

		public override void OnEnter()
		{
			base.OnEnter();
			m_patrolParams = ParentBehavior.AIParams as PatrolParams;
			m_timer = 0f;
			if ( m_patrolParams != null && m_patrolParams.CurrentWaypoint != null )
				m_patrolParams.CurrentWaypoint.Occupy( Owner );
		}

		public override void Update()
		{
			base.Update();
			if ( m_isStateFinished )
				return;
			m_timer += Time.deltaTime;
			if ( m_timer < PauseDuration )
				return;
			if ( m_patrolParams != null && m_patrolParams.CurrentWaypoint != null )
			{
				m_patrolParams.CurrentWaypoint.Release( Owner );
				m_patrolParams.MoveToNextWaypoint();
				m_patrolParams.IsOnDestination = false;
			}
			m_isStateFinished = true;
		}
	}
}
