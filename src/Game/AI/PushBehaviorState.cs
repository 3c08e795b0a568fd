using UnityEngine;
using Onyx;
using Game.GameData;

namespace Game.AI
{
	/// <summary>
	/// Pushes the behaviour of the type its component names on top of the owner's stack; the
	/// behaviour it belongs to resumes once that one is popped. An action being prepared is handed
	/// to a pushed behaviour that carries actions (an attack or a cast), which then owns it.
	/// </summary>
	public class PushBehaviorState : AIState
	{
		public override void OnEnter()
		{
			base.OnEnter();
			m_isStateFinished = true;
			AIPushBehaviorComponent component = AIStateData.Component as AIPushBehaviorComponent;
			AIController ai = Owner.GetComponent<AIController>();
			if ( component == null || ai == null )
				return;
			AIBehavior behavior = AIBehaviorManager.AllocateBehavior( component.BehaviorType );
			if ( behavior == null )
				return;

			ActionParams actionParams = behavior.AIParams as ActionParams;
			PreparingToActParams combatParams = ParentBehavior.AIParams as PreparingToActParams;
			if ( actionParams != null && combatParams != null && combatParams.CurrentAction != null )
			{
				actionParams.CurrentAction = combatParams.CurrentAction;
				actionParams.CurrentAttack = combatParams.CurrentAction.GetAttack();
				if ( combatParams.ForcedAction == combatParams.CurrentAction )
					combatParams.ForcedAction = null;
				combatParams.CurrentAction = null;
			}
			ai.BehaviorStack.PushBehavior( behavior );
		}
	}
}
