using UnityEngine;
using Onyx;

namespace Game.AI
{
	/// <summary>
	/// A creature lies hidden before it emerges: it does not move and takes no target. The
	/// behaviour's links (an enemy coming near) end the state.
	/// </summary>
	public class EmergeLurkState : AIState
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
