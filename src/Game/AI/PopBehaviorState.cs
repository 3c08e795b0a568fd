using UnityEngine;
using Onyx;

namespace Game.AI
{
	/// <summary>
	/// Ends the behaviour it belongs to: the behaviour is popped off the owner's stack and the one
	/// below goes on.
	/// </summary>
	public class PopBehaviorState : AIState
	{
		public override void OnEnter()
		{
			base.OnEnter();
			m_isStateFinished = true;
			AIController ai = Owner.GetComponent<AIController>();
			if ( ai != null )
				ai.BehaviorStack.PopBehavior( ParentBehavior );
		}
	}
}
