using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;
using Game.GameData;
using Newtonsoft.Json;
using Onyx;

namespace Game
{
	/// <summary>
	/// The items a character has equipped: one item in each standard slot, and the weapons of
	/// every weapon set, of which one set is selected. While an owner is set, each item is told
	/// when it goes into or leaves a slot.
	/// </summary>
	[Serializable]
	public class EquipmentSet : IPersistentData, IPersistentDataJson, IItemContainer, IEnumerable<Item>
	{
		public static readonly Guid TypeID = new Guid("2c7e9a14-b5d3-4f86-9e20-71a4d6c3b8f5");
		public const int SaveVersion = 1;

		/// <summary>
		/// The number of weapon sets a set holds; how many a character may use is its
		/// MaxWeaponSets.
		/// </summary>
		public const int WeaponSetCount = 4;

		[NonSerialized]
		private int m_loadVersion;

		/// <summary>
		/// Every slot that is not a weapon hand (the standard slots and the prop slots), by slot.
		/// </summary>
		private Equippable[] m_slots = new Equippable[(int)EquipmentSlot.None];

		private WeaponSet[] m_weaponSets = CreateWeaponSets();

		private int m_selectedWeaponSet;

		public GameObject Owner { get; private set; }

		/// <summary>
		/// The weapons that summoned weapons pushed out of the selected set's hands, put back when
		/// the summons end.
		/// </summary>
		public Equippable PushedPrimaryWeapon { get; set; }
		public Equippable PushedSecondaryWeapon { get; set; }

		private static WeaponSet[] CreateWeaponSets()
		{
			WeaponSet[] weaponSets = new WeaponSet[WeaponSetCount];
			for (int i = 0; i < weaponSets.Length; ++i)
			{
				weaponSets[i] = new WeaponSet();
			}
			return weaponSets;
		}

		#region Queries
		public WeaponSet[] WeaponSets
		{
			get { return m_weaponSets; }
		}

		public int SelectedWeaponSet
		{
			get { return m_selectedWeaponSet; }
		}

		public WeaponSet GetSelectedWeaponSet()
		{
			return m_weaponSets[m_selectedWeaponSet];
		}

		public WeaponSet GetWeaponSet(int index)
		{
			return (index >= 0 && index < m_weaponSets.Length) ? m_weaponSets[index] : null;
		}

		public Equippable PrimaryWeapon
		{
			get { return GetSelectedWeaponSet().PrimaryWeapon; }
		}

		public Equippable SecondaryWeapon
		{
			get { return GetSelectedWeaponSet().SecondaryWeapon; }
		}

		public Equippable Chest
		{
			get { return m_slots[(int)EquipmentSlot.Armor]; }
		}

		public Equippable GrimoireOrTrinket
		{
			get { return m_slots[(int)EquipmentSlot.GrimoireOrTrinket]; }
		}

		public bool IsWieldingTwoHandedWeapon
		{
			get
			{
				return (PrimaryWeapon != null && PrimaryWeapon.IsTwoHanded) || (SecondaryWeapon != null && SecondaryWeapon.IsTwoHanded);
			}
		}

		/// <summary>
		/// Weapon slots answer from the selected weapon set.
		/// </summary>
		public Equippable GetItemInSlot(EquipmentSlot slot)
		{
			if (Equippable.IsWeapon(slot))
			{
				return GetSelectedWeaponSet().GetWeapon(slot);
			}
			if (slot >= 0 && slot < EquipmentSlot.None)
			{
				return m_slots[(int)slot];
			}
			return null;
		}

		public Equippable GetWeaponInSlot(EquipmentSlot slot, int weaponSetIndex)
		{
			WeaponSet weaponSet = GetWeaponSet(weaponSetIndex);
			return weaponSet != null ? weaponSet.GetWeapon(slot) : null;
		}

		public Equippable GetWeaponInSlot(WeaponSlotPointer pointer)
		{
			return GetWeaponInSlot(pointer.Slot, pointer.WeaponSetIndex);
		}

		/// <summary>
		/// The (non-weapon) slot holding the item, or None.
		/// </summary>
		public EquipmentSlot GetSlot(Equippable item)
		{
			if (item != null)
			{
				for (int i = 0; i < m_slots.Length; ++i)
				{
					if (m_slots[i] == item)
					{
						return (EquipmentSlot)i;
					}
				}
			}
			return EquipmentSlot.None;
		}

		/// <summary>
		/// The index of the weapon set holding the item, or -1.
		/// </summary>
		public int GetWeaponSetIndexForItem(Equippable item)
		{
			if (item != null)
			{
				for (int i = 0; i < m_weaponSets.Length; ++i)
				{
					if (m_weaponSets[i].GetSlotForItem(item) != EquipmentSlot.None)
					{
						return i;
					}
				}
			}
			return -1;
		}

		/// <summary>
		/// The index of the first weapon set whose primary weapon makes a ranged attack, with that
		/// attack; -1 (and null) when there is none.
		/// </summary>
		public int GetFirstRangedWeaponSetIndex(out AttackBase attack)
		{
			for (int i = 0; i < m_weaponSets.Length; ++i)
			{
				Weapon weapon = m_weaponSets[i].PrimaryWeapon as Weapon;
				if (weapon != null && weapon.WeaponGameData != null && weapon.WeaponGameData.Attack is AttackRangedGameData)
				{
					attack = weapon.Attack;
					return i;
				}
			}
			attack = null;
			return -1;
		}

		/// <summary>
		/// Where the item goes when no slot is asked for: its preferred slot, and for a weapon the
		/// free hand when the primary one is taken by a one-handed weapon.
		/// </summary>
		public EquipmentSlot GetDesiredSlot(Equippable item)
		{
			EquipmentSlot slot = item.GetPreferredSlot();
			if (slot == EquipmentSlot.PrimaryWeapon && !item.IsTwoHanded
				&& PrimaryWeapon != null && SecondaryWeapon == null && !PrimaryWeapon.IsTwoHanded)
			{
				return EquipmentSlot.SecondaryWeapon;
			}
			if (slot == EquipmentSlot.LeftRing && m_slots[(int)EquipmentSlot.LeftRing] != null && m_slots[(int)EquipmentSlot.RightRing] == null)
			{
				return EquipmentSlot.RightRing;
			}
			return slot;
		}

		/// <summary>
		/// The sum of the armor rating against the damage type of every equipped item that has
		/// armor.
		/// </summary>
		public float CalculateArmorRating(DamageType dmgType, GameObject wearer, StatBreakdown breakdown = null)
		{
			float rating = 0f;
			foreach (Item item in this)
			{
				ArmorComponent armor = ((Equippable)item).GetArmorComponent();
				if (armor != null)
				{
					rating += armor.GetArmorRating(dmgType, wearer, breakdown);
				}
			}
			return rating;
		}

		public bool IsImmuneToDamageType(DamageType dmgType)
		{
			foreach (Item item in this)
			{
				ArmorComponent armor = ((Equippable)item).GetArmorComponent();
				if (armor != null && armor.IsImmune(dmgType))
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// The equipped items (standard slots, then every weapon set), taken as a list first so
		/// items can be unequipped while the caller walks them.
		/// </summary>
		public IEnumerator<Item> GetEnumerator()
		{
			List<Item> items = new List<Item>();
			for (int i = 0; i < m_slots.Length; ++i)
			{
				if (m_slots[i] != null)
				{
					items.Add(m_slots[i]);
				}
			}
			for (int i = 0; i < m_weaponSets.Length; ++i)
			{
				if (m_weaponSets[i].PrimaryWeapon != null)
				{
					items.Add(m_weaponSets[i].PrimaryWeapon);
				}
				if (m_weaponSets[i].SecondaryWeapon != null)
				{
					items.Add(m_weaponSets[i].SecondaryWeapon);
				}
			}
			return items.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
		#endregion

		#region Appearance
		/// <summary>
		/// The body slots whose items show on the wearer, and the piece each one makes.
		/// </summary>
		private static readonly EquipmentSlot[] s_appearanceSlots = { EquipmentSlot.Armor, EquipmentSlot.Head, EquipmentSlot.Feet, EquipmentSlot.Hands, EquipmentSlot.Cape };
		private static readonly AppearancePieceType[] s_appearancePieceTypes = { AppearancePieceType.Body, AppearancePieceType.Helm, AppearancePieceType.Boots, AppearancePieceType.Gloves, AppearancePieceType.Cape };

		/// <summary>
		/// The appearance pieces of the equipped body items; items without one add nothing.
		/// </summary>
		public List<AppearancePiece> GetAppearancePieces()
		{
			List<AppearancePiece> pieces = new List<AppearancePiece>();
			for (int i = 0; i < s_appearanceSlots.Length; ++i)
			{
				Equippable item = m_slots[(int)s_appearanceSlots[i]];
				if (item != null && item.EquippableGameData.AppearancePiece != null)
				{
					pieces.Add(new AppearancePiece(item.EquippableGameData.AppearancePiece, s_appearancePieceTypes[i]));
				}
			}
			return pieces;
		}
		#endregion

		#region Changes
		/// <summary>
		/// Fills the standard slots for a new character: each slot with a starting item reference
		/// gets that item; otherwise the head and chest come from the base set data. One item is
		/// made per step. The owner is set afterwards (SetOwner), which equips them all.
		/// </summary>
		public IEnumerator InstantiateStartingItems(EquipmentSetReferences startingItems, EquipmentSetComponent setData, GameObject owner)
		{
			for (EquipmentSlot slot = EquipmentSlot.Head; slot < EquipmentSlot.NumStandardSlots; ++slot)
			{
				EquippableGameData itemData = null;
				EquippableGameDataReference reference = (startingItems != null) ? startingItems.GetReference(slot) : null;
				if (reference != null && !reference.IsEmpty())
				{
					itemData = reference.Data;
				}
				else if (setData != null && slot == EquipmentSlot.Head)
				{
					itemData = setData.Head;
				}
				else if (setData != null && slot == EquipmentSlot.Armor)
				{
					itemData = setData.Chest;
				}

				if (DataObject.IsNullOrEmpty(itemData))
				{
					continue;
				}

				Equippable item = ItemManager.AllocateEquippable(itemData, false);
				if (item == null)
				{
					Debug.LogError("Failed to make starting item '" + itemData.DebugName + "' for '" + GameUtilities.GetDebugName(owner) + "'.");
					continue;
				}
				EquipItem(item, slot, m_selectedWeaponSet);
				yield return null;
			}
		}

		public void SetOwner(GameObject owner)
		{
			Owner = owner;
			ReEquipAll();
		}

		/// <summary>
		/// Tells every item again that it is in its slot on the owner.
		/// </summary>
		public void ReEquipAll()
		{
			for (int i = 0; i < m_slots.Length; ++i)
			{
				if (m_slots[i] != null)
				{
					Place(m_slots[i], (EquipmentSlot)i, true);
				}
			}
			for (int i = 0; i < m_weaponSets.Length; ++i)
			{
				if (m_weaponSets[i].PrimaryWeapon != null)
				{
					Place(m_weaponSets[i].PrimaryWeapon, EquipmentSlot.PrimaryWeapon, i == m_selectedWeaponSet);
				}
				if (m_weaponSets[i].SecondaryWeapon != null)
				{
					Place(m_weaponSets[i].SecondaryWeapon, EquipmentSlot.SecondaryWeapon, i == m_selectedWeaponSet);
				}
			}
		}

		/// <summary>
		/// Makes another weapon set the one in hand: the new set's weapons are taken up and the old
		/// set's weapons are put away.
		/// </summary>
		public void SelectWeaponSet(int index)
		{
			if (index < 0 || index >= m_weaponSets.Length || index == m_selectedWeaponSet)
			{
				return;
			}
			WeaponSet previous = GetSelectedWeaponSet();
			m_selectedWeaponSet = index;
			if (previous.PrimaryWeapon != null)
			{
				Place(previous.PrimaryWeapon, EquipmentSlot.PrimaryWeapon, false);
			}
			if (previous.SecondaryWeapon != null)
			{
				Place(previous.SecondaryWeapon, EquipmentSlot.SecondaryWeapon, false);
			}
			WeaponSet selected = GetSelectedWeaponSet();
			if (selected.PrimaryWeapon != null)
			{
				Place(selected.PrimaryWeapon, EquipmentSlot.PrimaryWeapon, true);
			}
			if (selected.SecondaryWeapon != null)
			{
				Place(selected.SecondaryWeapon, EquipmentSlot.SecondaryWeapon, true);
			}
		}

		/// <summary>
		/// Puts the item in the slot (a weapon slot of the given weapon set). What was there is
		/// expected to have been taken out first.
		/// </summary>
		public void EquipItem(Equippable item, EquipmentSlot slot, int weaponSetIndex)
		{
			if (item == null)
			{
				return;
			}
			bool inHand = true;
			if (Equippable.IsWeapon(slot))
			{
				int setIndex = weaponSetIndex < 0 ? m_selectedWeaponSet : weaponSetIndex;
				GetWeaponSet(setIndex).SetWeapon(slot, item);
				inHand = setIndex == m_selectedWeaponSet;
			}
			else if (slot >= 0 && slot < EquipmentSlot.None)
			{
				m_slots[(int)slot] = item;
			}
			else
			{
				Debug.LogError("Cannot equip '" + item.GetDebugName() + "' in slot " + slot + ".");
				return;
			}
			Place(item, slot, inHand);
		}

		/// <summary>
		/// Moves the weapon the pointer names into a hand of a weapon set.
		/// </summary>
		public void EquipWeaponPointer(WeaponSlotPointer pointer, EquipmentSlot slot, int weaponSetIndex)
		{
			WeaponSet from = GetWeaponSet(pointer.WeaponSetIndex);
			Equippable weapon = (from != null) ? from.SetWeapon(pointer.Slot, null) : null;
			if (weapon != null)
			{
				EquipItem(weapon, slot, weaponSetIndex);
			}
		}

		/// <summary>
		/// Takes the item out of the slot (a weapon slot of the given weapon set, the selected one
		/// for -1) and returns it.
		/// </summary>
		public Equippable UnEquipItem(EquipmentSlot slot, int weaponSetIndex)
		{
			// The item is told first, while the set still holds it, so that what it takes away
			// from the owner (a proficiency) can still see the other hand.
			Equippable item;
			WeaponSet weaponSet = null;
			if (Equippable.IsWeapon(slot))
			{
				weaponSet = GetWeaponSet(weaponSetIndex < 0 ? m_selectedWeaponSet : weaponSetIndex);
				item = (weaponSet != null) ? weaponSet.GetWeapon(slot) : null;
			}
			else if (slot >= 0 && slot < EquipmentSlot.None)
			{
				item = m_slots[(int)slot];
			}
			else
			{
				item = null;
			}

			if (item == null)
			{
				return null;
			}

			item.UnEquip(Owner, slot);
			if (weaponSet != null)
			{
				weaponSet.SetWeapon(slot, null);
			}
			else
			{
				m_slots[(int)slot] = null;
			}
			item.StoredInventory = null;
			return item;
		}

		public void DestroyItem(Item item)
		{
			Equippable equippable = item as Equippable;
			if (equippable == null)
			{
				return;
			}
			int weaponSetIndex = GetWeaponSetIndexForItem(equippable);
			Equippable removed = (weaponSetIndex >= 0)
				? UnEquipItem(m_weaponSets[weaponSetIndex].GetSlotForItem(equippable), weaponSetIndex)
				: UnEquipItem(GetSlot(equippable), -1);
			if (removed != null)
			{
				removed.Destroy();
			}
		}

		public void DestroyAll()
		{
			foreach (Item item in this)
			{
				DestroyItem(item);
			}
		}

		/// <summary>
		/// Puts newItem where currentItem is and returns currentItem; when currentItem is not here,
		/// newItem comes back unplaced.
		/// </summary>
		public Item ReplaceItem(Item currentItem, Item newItem)
		{
			Equippable current = currentItem as Equippable;
			Equippable replacement = newItem as Equippable;
			if (current == null)
			{
				return newItem;
			}
			int weaponSetIndex = GetWeaponSetIndexForItem(current);
			EquipmentSlot slot = (weaponSetIndex >= 0) ? m_weaponSets[weaponSetIndex].GetSlotForItem(current) : GetSlot(current);
			if (slot == EquipmentSlot.None)
			{
				return newItem;
			}
			UnEquipItem(slot, weaponSetIndex);
			if (replacement != null)
			{
				EquipItem(replacement, slot, weaponSetIndex);
			}
			return current;
		}

		public GameObject GetGameObject()
		{
			return Owner;
		}

		/// <summary>
		/// Stores the item in this set. An item in hand (standard slots and the selected weapon
		/// set) is equipped on the owner; a weapon of another set is put away.
		/// </summary>
		private void Place(Equippable item, EquipmentSlot slot, bool inHand)
		{
			item.StoredInventory = this;
			item.Location = Item.ItemLocation.Equipped;
			if (Owner == null)
			{
				item.EquippedSlot = slot;
			}
			else if (inHand)
			{
				item.Equip(Owner, slot);
			}
			else
			{
				item.PutAway(Owner, slot);
			}
		}
		#endregion

		#region IPersistentData
		public virtual Guid GetTypeID()
		{
			return TypeID;
		}

		public virtual int GetSaveVersion()
		{
			return SaveVersion;
		}

		public virtual void PreSave() { }

		public virtual void PostLoad() { }

		public virtual bool ShouldSave() { return true; }

		/// <summary>
		/// The standard slots, then the weapon sets (primary and secondary), the selected set and
		/// the two pushed weapons; each item as a presence flag and, when present, its version,
		/// type and data.
		/// </summary>
		public virtual void Save(BinaryWriter writer)
		{
			PersistentUtils.WriteInt(writer, m_slots.Length);
			for (int i = 0; i < m_slots.Length; ++i)
			{
				WriteItem(writer, m_slots[i]);
			}
			PersistentUtils.WriteInt(writer, m_weaponSets.Length);
			for (int i = 0; i < m_weaponSets.Length; ++i)
			{
				WriteItem(writer, m_weaponSets[i].PrimaryWeapon);
				WriteItem(writer, m_weaponSets[i].SecondaryWeapon);
			}
			PersistentUtils.WriteInt(writer, m_selectedWeaponSet);
			WriteItem(writer, PushedPrimaryWeapon);
			WriteItem(writer, PushedSecondaryWeapon);
		}

		public virtual void SaveJson(StringBuilder writer)
		{
			PersistentUtils.WriteJsonArrayBegin(writer, "Slots");
			for (int i = 0; i < m_slots.Length; ++i)
			{
				if (i != 0)
				{
					PersistentUtils.WriteJsonComma(writer);
				}
				PersistentUtils.WriteJsonArrayValue(writer, m_slots[i] != null ? m_slots[i].ItemData.ID.ToString() : Guid.Empty.ToString());
			}
			PersistentUtils.WriteJsonArrayEnd(writer);
			PersistentUtils.WriteJsonComma(writer);
			PersistentUtils.WriteJsonArrayBegin(writer, "WeaponSets");
			for (int i = 0; i < m_weaponSets.Length; ++i)
			{
				if (i != 0)
				{
					PersistentUtils.WriteJsonComma(writer);
				}
				PersistentUtils.WriteJsonArrayValue(writer, (m_weaponSets[i].PrimaryWeapon != null ? m_weaponSets[i].PrimaryWeapon.ItemData.ID : Guid.Empty).ToString());
				PersistentUtils.WriteJsonComma(writer);
				PersistentUtils.WriteJsonArrayValue(writer, (m_weaponSets[i].SecondaryWeapon != null ? m_weaponSets[i].SecondaryWeapon.ItemData.ID : Guid.Empty).ToString());
			}
			PersistentUtils.WriteJsonArrayEnd(writer);
			PersistentUtils.WriteJsonComma(writer);
			PersistentUtils.WriteJsonInt(writer, "SelectedWeaponSet", m_selectedWeaponSet);
		}

		public virtual void Load(BinaryReader reader, int version)
		{
			m_loadVersion = version;
			switch (m_loadVersion)
			{
				case SaveVersion:
					LoadVersion1(reader);
					break;
				default:
					throw new Exception("Invalid version number " + version + " passed into EquipmentSet.");
			}
		}

		public virtual void LoadJson(JsonTextReader jsonReader)
		{
		}

		private void LoadVersion1(BinaryReader reader)
		{
			m_slots = new Equippable[(int)EquipmentSlot.None];
			int slotCount = PersistentUtils.ReadInt(reader);
			for (int i = 0; i < slotCount; ++i)
			{
				Equippable item = ReadItem(reader);
				if (i < m_slots.Length)
				{
					m_slots[i] = item;
				}
				if (item != null)
				{
					item.StoredInventory = this;
				}
			}
			m_weaponSets = CreateWeaponSets();
			int weaponSetCount = PersistentUtils.ReadInt(reader);
			for (int i = 0; i < weaponSetCount; ++i)
			{
				Equippable primary = ReadItem(reader);
				Equippable secondary = ReadItem(reader);
				if (i < m_weaponSets.Length)
				{
					m_weaponSets[i].PrimaryWeapon = primary;
					m_weaponSets[i].SecondaryWeapon = secondary;
				}
				if (primary != null)
				{
					primary.StoredInventory = this;
				}
				if (secondary != null)
				{
					secondary.StoredInventory = this;
				}
			}
			m_selectedWeaponSet = Mathf.Clamp(PersistentUtils.ReadInt(reader), 0, m_weaponSets.Length - 1);
			PushedPrimaryWeapon = ReadItem(reader);
			PushedSecondaryWeapon = ReadItem(reader);
		}

		private static void WriteItem(BinaryWriter writer, Equippable item)
		{
			PersistentUtils.WriteBool(writer, item != null);
			if (item != null)
			{
				PersistentUtils.WriteInt(writer, item.GetSaveVersion());
				PersistentUtils.WriteGuid(writer, item.GetTypeID());
				item.PreSave();
				item.Save(writer);
			}
		}

		private static Equippable ReadItem(BinaryReader reader)
		{
			if (!PersistentUtils.ReadBool(reader))
			{
				return null;
			}
			int version = PersistentUtils.ReadInt(reader);
			Type itemType = SaveLoadManager.GetObjectTypeForIPersistentGuid(PersistentUtils.ReadGuid(reader));
			Equippable item = Activator.CreateInstance(itemType) as Equippable;
			item.Load(reader, version);
			return item;
		}
		#endregion
	}
}
