using UnityEngine;
using Onyx;

namespace Game.AI
{
	/// <summary>
	/// Drinks the potion of the current cast action: the potion's ability is used on its target
	/// (the owner when none), then the state finishes.
	/// </summary>
	public class ConsumePotionState : AIState
	{
		public override void OnEnter()
		{
			base.OnEnter();
			m_isStateFinished = true;
			ActionParams actionParams = ParentBehavior.AIParams as ActionParams;
			CastAction castAction = ( actionParams != null ) ? actionParams.CurrentAction as CastAction : null;
			if ( castAction == null || castAction.Ability == null )
				return;
			GameObject target = castAction.GetTarget() != null ? castAction.GetTarget() : Owner;
			castAction.Ability.Activate( target );
			castAction.IsActionFinished = true;
		}
	}
}
