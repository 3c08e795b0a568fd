using UnityEngine;
using Onyx;

namespace Game.AI
{
	/// <summary>
	/// Switches the owner to its next weapon set, then finishes.
	/// </summary>
	public class SwitchWeaponSetState : AIState
	{
		public override void OnEnter()
		{
			base.OnEnter();
			m_isStateFinished = true;
			Equipment equipment = Owner.GetComponent<Equipment>();
			if ( equipment != null && equipment.CanChangeWeaponSets() )
				equipment.SelectNextWeaponSet();
		}
	}
}
