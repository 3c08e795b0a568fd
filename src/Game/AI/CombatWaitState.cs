using UnityEngine;
using Onyx;

namespace Game.AI
{
	/// <summary>
	/// In combat with nothing to do right now: the character stands and faces its target until it
	/// is time to look for an action again.
	/// </summary>
	public class CombatWaitState : AIState
	{
		private PreparingToActParams m_combatParams;
		private AIController m_aiController;

		public override void Reset()
		{
			base.Reset();
			m_combatParams = null;
			m_aiController = null;
		}

		public override void OnEnter()
		{
			base.OnEnter();
			m_aiController = Owner.GetComponent<AIController>();
			m_combatParams = ParentBehavior.AIParams as PreparingToActParams;
			if ( m_combatParams != null )
				m_combatParams.ResetActionReevaluationTimer();
			Mover mover = Owner.GetComponent<Mover>();
			if ( mover != null )
				mover.Stop();
		}

		public override void Update()
		{
			base.Update();
			if ( m_isStateFinished )
				return;
			if ( m_combatParams == null )
			{
				m_isStateFinished = true;
				return;
			}
			if ( m_aiController != null && m_aiController.CurrentTarget != null )
				m_aiController.FaceTarget( m_aiController.CurrentTarget );
			m_combatParams.UpdateActionReevaluationTimer();
			if ( m_combatParams.IsTimeToReevaluateAction )
				m_isStateFinished = true;
		}
	}
}
