using UnityEngine;
using Onyx;

namespace Game.AI
{
	/// <summary>
	/// The character is dead: it stops, loses its target and lets go of every engagement and
	/// threat. The state does not end.
	/// </summary>
	public class DeadState : AIState
	{
		public override void OnEnter()
		{
			base.OnEnter();
			Mover mover = Owner.GetComponent<Mover>();
			if ( mover != null )
				mover.Stop();
			AIController ai = Owner.GetComponent<AIController>();
			if ( ai != null )
			{
				ai.CurrentTarget = null;
				AIController.BreakAllThreats( ai, true );
			}
		}
	}
}
