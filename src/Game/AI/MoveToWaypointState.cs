using UnityEngine;
using Onyx;
using Game.GameData;

namespace Game.AI
{
	/// <summary>
	/// Walks a patrol to its current waypoint; on arrival the patrol is marked as on its
	/// destination.
	/// </summary>
	public class MoveToWaypointState : MoveState
	{
		private PatrolParams m_patrolParams;

		protected override MovementType GetMovementType()
		{
			return MovementType.Walk;
		}

		protected override GameObject GetTargetObject()
		{
			return ( m_patrolParams != null && m_patrolParams.CurrentWaypoint != null ) ? m_patrolParams.CurrentWaypoint.gameObject : base.GetTargetObject();
		}

		public override void Reset()
		{
			base.Reset();
			m_patrolParams = null;
		}

		public override void OnEnter()
		{
			m_patrolParams = ParentBehavior.AIParams as PatrolParams;
			if ( m_patrolParams != null )
				m_patrolParams.IsOnDestination = false;
			base.OnEnter();
		}

		public override void Update()
		{
			base.Update();
			if ( m_isStateFinished && m_patrolParams != null )
				m_patrolParams.IsOnDestination = true;
		}
	}
}
