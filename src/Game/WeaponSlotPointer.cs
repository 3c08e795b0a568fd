using System;
using Game.GameData;

namespace Game
{
	/// <summary>
	/// Names one hand of one weapon set.
	/// </summary>
	[Serializable]
	public struct WeaponSlotPointer
	{
		public int WeaponSetIndex;
		public EquipmentSlot Slot;

		public WeaponSlotPointer(int weaponSetIndex, EquipmentSlot slot)
		{
			WeaponSetIndex = weaponSetIndex;
			// The second-set slot names stand for the same hands.
			if (slot == EquipmentSlot.PrimaryWeapon2)
			{
				slot = EquipmentSlot.PrimaryWeapon;
			}
			else if (slot == EquipmentSlot.SecondaryWeapon2)
			{
				slot = EquipmentSlot.SecondaryWeapon;
			}
			Slot = slot;
		}

		/// <summary>
		/// The other hand of the same weapon set.
		/// </summary>
		public WeaponSlotPointer OtherSlot
		{
			get
			{
				return new WeaponSlotPointer(WeaponSetIndex, Slot == EquipmentSlot.PrimaryWeapon ? EquipmentSlot.SecondaryWeapon : EquipmentSlot.PrimaryWeapon);
			}
		}
	}
}
