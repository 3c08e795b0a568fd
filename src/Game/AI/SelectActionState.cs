using UnityEngine;
using Onyx;

namespace Game.AI
{
	/// <summary>
	/// Chooses what to do next in combat: the forced action if there is a valid one, else an
	/// action picked from the owner's decision trees. The choice becomes the current action and
	/// its target the owner's current target; the state then finishes.
	/// </summary>
	public class SelectActionState : AIState
	{
		public override void OnEnter()
		{
			base.OnEnter();
			PreparingToActParams combatParams = ParentBehavior.AIParams as PreparingToActParams;
			AIController ai = Owner.GetComponent<AIController>();
			m_isStateFinished = true;
			if ( combatParams == null || ai == null )
				return;
			if ( combatParams.Owner == null )
				combatParams.Owner = ai;

			Action action = null;
			if ( combatParams.ForcedAction != null && combatParams.ForcedAction.IsValid() )
			{
				action = combatParams.ForcedAction;
			}
			else
			{
				if ( combatParams.CurrentAction != null && combatParams.CurrentAction != combatParams.ForcedAction )
					AIBehaviorManager.FreeAction( combatParams.CurrentAction );
				combatParams.CurrentAction = null;
				action = AIActionSelection.SelectAction( ai, combatParams );
			}

			combatParams.CurrentAction = action;
			combatParams.WaitingToSelectAnAction = action == null;
			combatParams.ResetActionReevaluationTimer();
			ai.CurrentTarget = ( action != null ) ? action.GetTarget() : null;
		}
	}
}
