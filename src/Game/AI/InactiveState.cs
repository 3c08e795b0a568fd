using UnityEngine;
using Onyx;

namespace Game.AI
{
	/// <summary>
	/// The character takes no part in the world (not yet activated, or switched off by a script):
	/// it does not move and drops its target. The behaviour's links end the state.
	/// </summary>
	public class InactiveState : AIState
	{
		public override void OnEnter()
		{
			base.OnEnter();
			Mover mover = Owner.GetComponent<Mover>();
			if ( mover != null )
				mover.Stop();
			AIController ai = Owner.GetComponent<AIController>();
			if ( ai != null )
				ai.CurrentTarget = null;
		}
	}
}
