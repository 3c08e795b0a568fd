using UnityEngine;
using Onyx;

namespace Game.AI
{
	/// <summary>
	/// The character stands where it is. The state never finishes by itself; the behaviour's
	/// links move it on.
	/// </summary>
	public class IdleState : AIState
	{
		public override void OnEnter()
		{
			base.OnEnter();
			Mover mover = Owner.GetComponent<Mover>();
			if ( mover != null )
				mover.Stop();
		}
	}
}
