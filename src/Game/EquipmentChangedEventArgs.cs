using System;
using Game.GameData;

namespace Game
{
	/// <summary>
	/// What changed in one equipment slot: the item taken out (if any) and the item put in (null
	/// when the slot was emptied).
	/// </summary>
	public class EquipmentChangedEventArgs : EventArgs
	{
		public EquipmentSlot Slot { get; private set; }
		public Equippable OldEquippable { get; private set; }
		public Equippable NewEquippable { get; private set; }
		public bool IsSwappingSummonedWeapon { get; private set; }
		public bool IsChangeFormEquip { get; private set; }
		public bool EnforceRecoveryPenalty { get; private set; }

		public EquipmentChangedEventArgs(EquipmentSlot slot, Equippable oldEquippable, Equippable newEquippable, bool isSwappingSummonedWeapon, bool isChangeFormEquip, bool enforceRecoveryPenalty)
		{
			Slot = slot;
			OldEquippable = oldEquippable;
			NewEquippable = newEquippable;
			IsSwappingSummonedWeapon = isSwappingSummonedWeapon;
			IsChangeFormEquip = isChangeFormEquip;
			EnforceRecoveryPenalty = enforceRecoveryPenalty;
		}
	}
}
