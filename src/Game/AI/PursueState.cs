using UnityEngine;
using Onyx;

namespace Game.AI
{
	/// <summary>
	/// Runs after the target of the pursuit. It gives up, and finishes, when the target gets
	/// farther than the tether distance from where the pursuit began.
	/// </summary>
	public class PursueState : MoveState
	{
		private PursueParams m_pursueParams;
		private Vector3 m_startPosition;

		public override void Reset()
		{
			base.Reset();
			m_pursueParams = null;
			m_startPosition = Vector3.zero;
		}

		public override void OnEnter()
		{
			m_pursueParams = ParentBehavior.AIParams as PursueParams;
			m_startPosition = Owner.transform.position;
			base.OnEnter();
		}

		public override void Update()
		{
			base.Update();
			if ( m_isStateFinished || m_pursueParams == null )
				return;
			GameObject target = m_pursueParams.Target;
			if ( target == null )
			{
				m_isStateFinished = true;
				return;
			}
			if ( m_pursueParams.TetherDistance > 0f && Onyx.Math.Distance2DSquared( m_startPosition, target.transform.position ) > m_pursueParams.TetherDistance * m_pursueParams.TetherDistance )
			{
				m_mover.Stop();
				m_isStateFinished = true;
			}
		}
	}
}
