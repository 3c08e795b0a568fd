using UnityEngine;
using Onyx;
using Game.GameData;

namespace Game.AI
{
	/// <summary>
	/// Pushes the behaviour of the type its component names on top of the owner's stack; the
	/// behaviour it belongs to resumes once that one is popped.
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
			if ( behavior != null )
				ai.BehaviorStack.PushBehavior( behavior );
		}
	}
}
