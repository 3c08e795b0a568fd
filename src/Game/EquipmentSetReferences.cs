/*
 * Holds one item data reference for each standard slot, for the items a new character starts with.
 * GetReference maps a slot to its reference, and EquipmentSet.InstantiateStartingItems walks the
 * slots from Head up to NumStandardSlots, asking for each in turn. When a reference is null or
 * empty, that method takes the head and chest from the base set data and leaves every other such
 * slot unfilled.
 */
using System;
using UnityEngine;
using Game.GameData;

namespace Game
{
	/// <summary>
	/// The items a character starts with, one reference for each standard slot. An empty reference
	/// leaves the slot to the character's base equipment set.
	/// </summary>
	[Serializable]
	public class EquipmentSetReferences
	{
		/// <summary>
		/// Each field starts as an empty reference, not null, so a slot left unset in data reads as
		/// empty and falls back or is skipped.
		/// </summary>
		public EquippableGameDataReference HeadReference = new EquippableGameDataReference();
		public EquippableGameDataReference NeckReference = new EquippableGameDataReference();
		public EquippableGameDataReference ChestReference = new EquippableGameDataReference();
		public EquippableGameDataReference WaistReference = new EquippableGameDataReference();
		public EquippableGameDataReference FeetReference = new EquippableGameDataReference();
		public EquippableGameDataReference HandsReference = new EquippableGameDataReference();
		public EquippableGameDataReference LeftRingReference = new EquippableGameDataReference();
		public EquippableGameDataReference RightRingReference = new EquippableGameDataReference();
		public EquippableGameDataReference CapeReference = new EquippableGameDataReference();
		public EquippableGameDataReference PetReference = new EquippableGameDataReference();
		public EquippableGameDataReference PrimaryWeaponReference = new EquippableGameDataReference();
		public EquippableGameDataReference SecondaryWeaponReference = new EquippableGameDataReference();
		public EquippableGameDataReference GrimoireOrTrinketReference = new EquippableGameDataReference();

		/// <summary>
		/// The reference for a standard slot (Armor is the chest); null for any other slot.
		/// </summary>
		public EquippableGameDataReference GetReference(EquipmentSlot slot)
		{
			switch (slot)
			{
				case EquipmentSlot.Head: return HeadReference;
				case EquipmentSlot.Neck: return NeckReference;
				// The chest item sits in the Armor slot, the one case whose field name differs
				// from its slot name.
				case EquipmentSlot.Armor: return ChestReference;
				case EquipmentSlot.Waist: return WaistReference;
				case EquipmentSlot.Feet: return FeetReference;
				case EquipmentSlot.Hands: return HandsReference;
				case EquipmentSlot.LeftRing: return LeftRingReference;
				case EquipmentSlot.RightRing: return RightRingReference;
				case EquipmentSlot.Cape: return CapeReference;
				case EquipmentSlot.Pet: return PetReference;
				case EquipmentSlot.PrimaryWeapon: return PrimaryWeaponReference;
				case EquipmentSlot.SecondaryWeapon: return SecondaryWeaponReference;
				case EquipmentSlot.GrimoireOrTrinket: return GrimoireOrTrinketReference;
				// Any other slot, such as PrimaryWeapon2 or a summoned hand, gets null, which
				// InstantiateStartingItems treats like an empty reference.
				default: return null;
			}
		}
	}
}
