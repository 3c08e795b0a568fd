/*
 * Keeps two clocks, one for the whole wait and one for the gap between checks. When either the
 * check gap or the longest wait is reached, it tests whether the door or the blocking movers are
 * still in the way. Once the way is clear or the wait is over, it asks the mover for a new path
 * and finishes.
 */
using UnityEngine;
using Onyx;

namespace Game.AI
{
	/// <summary>
	/// The way is blocked by another character or a door: the character waits and looks again
	/// every so often. It finishes, with a fresh path, when the way is clear or it has waited the
	/// longest it may.
	/// </summary>
	public class WaitForClearPathState : AIState
	{
		private WaitForClearPathParams m_waitParams;
		private Mover m_mover;
		private float m_waitTimer;
		private float m_checkTimer;

		public override void Reset()
		{
			base.Reset();
			m_waitParams = null;
			m_mover = null;
			m_waitTimer = 0f;
			m_checkTimer = 0f;
		}

		public override void OnEnter()
		{
			base.OnEnter();
			m_waitParams = ParentBehavior.AIParams as WaitForClearPathParams;
			m_mover = Owner.GetComponent<Mover>();
			m_waitTimer = 0f;
			m_checkTimer = 0f;
			if ( m_waitParams == null || m_mover == null )
				m_isStateFinished = true;
		}

		public override void Update()
		{
			base.Update();
			if ( m_isStateFinished )
				return;
			m_waitTimer += Time.deltaTime;
			m_checkTimer += Time.deltaTime;
			// Between checks nothing is tested. Reaching MaxWaitDuration forces a check even
			// partway through a gap.
			if ( m_checkTimer < m_waitParams.WaitToCheckDuration && m_waitTimer < m_waitParams.MaxWaitDuration )
				return;
			m_checkTimer = 0f;
			// Once the longest wait has passed, the path is recalculated and the state finishes
			// even if the way is still blocked.
			if ( IsPathClear() || m_waitTimer >= m_waitParams.MaxWaitDuration )
			{
				m_mover.RecalculatePath( false );
				m_isStateFinished = true;
			}
		}

		private bool IsPathClear()
		{
			if ( m_waitParams.BlockingDoor != null )
			{
				// When a door is set, only the door counts: Blocker and Obstacles are not
				// examined. The door must be open, and no mover may overlap its obstacle.
				return m_waitParams.BlockingDoor.CurrentState == GameData.OCLState.Open && !m_waitParams.BlockingDoor.IsAnyMoverIntersectingNavMeshObstacle();
			}
			if ( m_waitParams.Blocker != null && IsStillBlocking( m_waitParams.Blocker, m_waitParams.BlockerDistance ) )
			{
				return false;
			}
			for ( int i = 0; i < m_waitParams.Obstacles.Count; ++i )
			{
				if ( m_waitParams.Obstacles[i] != null && IsStillBlocking( m_waitParams.Obstacles[i], m_waitParams.BlockerDistance ) )
					return false;
			}
			return true;
		}

		private bool IsStillBlocking( Mover obstacle, float distance )
		{
			// A mover that is not currently a pathing obstacle never blocks, however close it is.
			if ( !obstacle.IsPathingObstacle() )
				return false;
			// Example: distance 1 and two radii of 0.5 give a range of 2, so the obstacle blocks
			// while within 2 units. Comparing squared values avoids a square root.
			float range = distance + obstacle.Radius + m_mover.Radius;
			return Onyx.Math.Distance2DSquared( obstacle.transform.position, Owner.transform.position ) <= range * range;
		}
	}
}
