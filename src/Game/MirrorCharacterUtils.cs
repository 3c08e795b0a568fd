using UnityEngine;
using Game.GameData;

namespace Game
{
	/// <summary>
	/// Makes one character look like another (a paperdoll, a mirror image): its equipment and
	/// props get fresh items of the same data as the source's, and its appearance takes the
	/// source's body, colours and pieces.
	/// </summary>
	public static class MirrorCharacterUtils
	{
		/// <summary>
		/// Gives the target's equipment the items of the source set: every standard slot but the
		/// pet, and both weapons of every weapon set; the same weapon set is then selected.
		/// </summary>
		public static void LoadEquipment(GameObject target, EquipmentSet source)
		{
			Equipment equipment = target != null ? target.GetComponent<Equipment>() : null;
			if (equipment == null || source == null)
			{
				return;
			}

			for (EquipmentSlot slot = EquipmentSlot.Head; slot < EquipmentSlot.NumStandardSlots; ++slot)
			{
				if (slot == EquipmentSlot.Pet || slot == EquipmentSlot.PrimaryWeapon || slot == EquipmentSlot.SecondaryWeapon)
				{
					continue;
				}
				MirrorItem(equipment, source.GetItemInSlot(slot), equipment.CurrentItems.GetItemInSlot(slot), slot, equipment.CurrentItems.SelectedWeaponSet);
			}

			for (int i = 0; i < source.WeaponSets.Length && i < equipment.CurrentItems.WeaponSets.Length; ++i)
			{
				MirrorItem(equipment, source.GetWeaponInSlot(EquipmentSlot.PrimaryWeapon, i), equipment.CurrentItems.GetWeaponInSlot(EquipmentSlot.PrimaryWeapon, i), EquipmentSlot.PrimaryWeapon, i);
				MirrorItem(equipment, source.GetWeaponInSlot(EquipmentSlot.SecondaryWeapon, i), equipment.CurrentItems.GetWeaponInSlot(EquipmentSlot.SecondaryWeapon, i), EquipmentSlot.SecondaryWeapon, i);
			}

			if (equipment.CurrentItems.SelectedWeaponSet != source.SelectedWeaponSet)
			{
				equipment.CurrentItems.SelectWeaponSet(source.SelectedWeaponSet);
			}
		}

		/// <summary>
		/// Gives the target the props the source holds.
		/// </summary>
		public static void LoadProps(GameObject target, Equipment source)
		{
			Equipment equipment = target != null ? target.GetComponent<Equipment>() : null;
			if (equipment == null || source == null)
			{
				return;
			}
			EquipmentSlot[] propSlots = { EquipmentSlot.PrimaryProp, EquipmentSlot.SecondaryProp };
			foreach (EquipmentSlot slot in propSlots)
			{
				MirrorItem(equipment, source.CurrentItems.GetItemInSlot(slot), equipment.CurrentItems.GetItemInSlot(slot), slot, equipment.CurrentItems.SelectedWeaponSet);
			}
		}

		/// <summary>
		/// Copies the source's body type, gender, colours, pieces and overrides onto the
		/// destination. The destination keeps its own layer.
		/// </summary>
		public static void CopyAppearance(NPCAppearance destination, NPCAppearance source)
		{
			if (destination == null || source == null)
			{
				return;
			}
			destination.gender = source.gender;
			destination.RacialBodyType = source.RacialBodyType;
			destination.skinColor = source.skinColor;
			destination.skinColor2 = source.skinColor2;
			destination.hairColor = source.hairColor;
			destination.hairColor2 = source.hairColor2;
			destination.primaryColor = source.primaryColor;
			destination.secondaryColor = source.secondaryColor;
			destination.hasHead = source.hasHead;
			destination.hasHair = source.hasHair;
			destination.hasFacialHair = source.hasFacialHair;
			destination.headAppearance = source.headAppearance;
			destination.hairAppearance = source.hairAppearance;
			destination.facialHairAppearance = source.facialHairAppearance;
			destination.skinOverride = source.skinOverride;
			destination.nudeModelOverride = source.nudeModelOverride;
		}

		/// <summary>
		/// Puts a fresh item of the source item's data in the slot (or empties it), unless the
		/// slot already holds an item of that data. Returns whether the slot changed.
		/// </summary>
		private static bool MirrorItem(Equipment equipment, Equippable source, Equippable current, EquipmentSlot slot, int weaponSetNumber)
		{
			if (source == null && current == null)
			{
				return false;
			}
			if (source == null)
			{
				equipment.EquipDiscard(null, slot, weaponSetNumber);
				return true;
			}
			if (current == null || source.ItemData != current.ItemData)
			{
				Equippable copy = ItemManager.Allocate(source.ItemData) as Equippable;
				equipment.EquipDiscard(copy, slot, weaponSetNumber);
				return true;
			}
			return false;
		}
	}
}
