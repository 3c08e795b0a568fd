using System;
using Game.GameData;

namespace Game
{
	/// <summary>
	/// The two hands of one weapon set. A two-handed weapon is held in the primary hand alone.
	/// </summary>
	[Serializable]
	public class WeaponSet
	{
		public Equippable PrimaryWeapon;
		public Equippable SecondaryWeapon;

		public bool IsEmpty()
		{
			return PrimaryWeapon == null && SecondaryWeapon == null;
		}

		public static bool IsNullOrEmpty(WeaponSet weaponSet)
		{
			return weaponSet == null || weaponSet.IsEmpty();
		}

		public Equippable GetWeapon(EquipmentSlot slot)
		{
			if (Equippable.IsPrimaryWeapon(slot))
			{
				return PrimaryWeapon;
			}
			if (Equippable.IsSecondaryWeapon(slot))
			{
				return SecondaryWeapon;
			}
			return null;
		}

		/// <summary>
		/// Puts the weapon in the hand and returns what was there.
		/// </summary>
		public Equippable SetWeapon(EquipmentSlot slot, Equippable weapon)
		{
			Equippable previous;
			if (Equippable.IsSecondaryWeapon(slot))
			{
				previous = SecondaryWeapon;
				SecondaryWeapon = weapon;
			}
			else
			{
				previous = PrimaryWeapon;
				PrimaryWeapon = weapon;
			}
			return previous;
		}

		/// <summary>
		/// The hand holding the item, or None when this set does not hold it.
		/// </summary>
		public EquipmentSlot GetSlotForItem(Equippable item)
		{
			if (item == null)
			{
				return EquipmentSlot.None;
			}
			if (PrimaryWeapon == item)
			{
				return EquipmentSlot.PrimaryWeapon;
			}
			if (SecondaryWeapon == item)
			{
				return EquipmentSlot.SecondaryWeapon;
			}
			return EquipmentSlot.None;
		}

		/// <summary>
		/// The icon of the set's primary weapon, else of its secondary.
		/// </summary>
		public SpriteKey GetSpriteIcon()
		{
			if (PrimaryWeapon != null)
			{
				return PrimaryWeapon.GetSpriteIcon();
			}
			return SecondaryWeapon != null ? SecondaryWeapon.GetSpriteIcon() : default(SpriteKey);
		}
	}
}
