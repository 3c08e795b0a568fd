using UnityEngine;
using Onyx;

namespace Game.AI
{
	/// <summary>
	/// Carries out an action the player queued: the character goes within reach of the action's
	/// target and the state finishes there, so the attack or cast can start. An action that is no
	/// longer valid ends the state at once.
	/// </summary>
	public class QueuedActionState : MoveState
	{
		private ActionParams m_actionParams;

		public override void Reset()
		{
			base.Reset();
			m_actionParams = null;
		}

		public override void OnEnter()
		{
			m_actionParams = ParentBehavior.AIParams as ActionParams;
			if ( m_actionParams == null || m_actionParams.CurrentAction == null || !m_actionParams.CurrentAction.IsValid() )
			{
				m_isStateFinished = true;
				return;
			}
			AIController ai = Owner.GetComponent<AIController>();
			if ( ai != null && m_actionParams.CurrentAction.GetTarget() != null )
				ai.CurrentTarget = m_actionParams.CurrentAction.GetTarget();
			base.OnEnter();
		}

		public override void Update()
		{
			if ( m_isStateFinished )
				return;
			if ( !m_actionParams.CurrentAction.IsValid() )
			{
				m_isStateFinished = true;
				return;
			}
			base.Update();
		}
	}
}
