using UnityEngine;
using Onyx;

namespace Game.AI
{
	/// <summary>
	/// Runs away to the place the flee params name (a guard or a waypoint) and, if asked, calls
	/// for help: at once, now and then on the way, or on arrival.
	/// </summary>
	public class FleeState : MoveState
	{
		protected FleeParams m_fleeParams;
		protected AIController m_aiController;

		public override void Reset()
		{
			base.Reset();
			m_fleeParams = null;
			m_aiController = null;
		}

		public override void OnEnter()
		{
			m_fleeParams = ParentBehavior.AIParams as FleeParams;
			m_aiController = Owner.GetComponent<AIController>();
			base.OnEnter();
			if ( m_fleeParams != null && m_fleeParams.PerformRequestHelpImmediately )
				RequestHelp();
		}

		public override void Update()
		{
			bool wasFinished = m_isStateFinished;
			base.Update();
			if ( m_fleeParams == null )
				return;
			if ( !m_isStateFinished && m_fleeParams.PerformRequestHelpIntermittently && m_fleeParams.RequestHelpTimer != null )
			{
				m_fleeParams.RequestHelpTimer.UpdateTimer();
				if ( m_fleeParams.RequestHelpTimer.IsTime() )
				{
					m_fleeParams.RequestHelpTimer.ResetTimer();
					RequestHelp();
				}
			}
			if ( !wasFinished && m_isStateFinished && m_fleeParams.PerformRequestHelpOnArrival )
				RequestHelp();
		}

		protected void RequestHelp()
		{
			if ( m_aiController == null || m_fleeParams == null || m_fleeParams.Enemy == null )
				return;
			m_aiController.ShoutToAllies( m_fleeParams.Enemy, m_aiController.ShoutRange, false, true, Owner.transform.position );
		}
	}
}
