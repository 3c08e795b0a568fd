using System;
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
	/// An item that a character wears or wields in an equipment slot. While equipped it knows its
	/// owner and slot, and a weapon holds the attack it makes. Item mods attached to it are saved
	/// with it.
	/// </summary>
	[Serializable]
	public class Equippable : Item
	{
		public static new readonly Guid TypeID = new Guid("e7a4c2d1-5b90-4f3e-8c16-2a9d0b7f5e43");
		public new const int SaveVersion = 1;

		[NonSerialized]
		private int m_loadVersion;

		[Serializable]
		private class PersistentData
		{
			[NonSerialized]
			public List<ItemMod> ItemMods = new List<ItemMod>();
			[NonSerialized]
			public bool NeverDropAsLoot;
			[NonSerialized]
			public Guid LootDropAlternativeDataID = Guid.Empty;
		}

		[HideInInspector]
		private PersistentData m_persistentEquippable = new PersistentData();

		[NonSerialized]
		private AttackBase m_attack;

		/// <summary>
		/// True while the owner wears or holds the item (not merely keeps it in a weapon set).
		/// </summary>
		[NonSerialized]
		private bool m_inHand;

		/// <summary>
		/// Raised with this item whenever an item mod is attached or removed.
		/// </summary>
		[NonSerialized]
		public readonly OnyxEvent<Equippable> OnItemModsChanged = new OnyxEvent<Equippable>();

		public Equippable()
		{
			EquippedSlot = EquipmentSlot.None;
		}

		#region IPersistentData
		public override Guid GetTypeID()
		{
			return TypeID;
		}

		public override int GetSaveVersion()
		{
			return SaveVersion;
		}

		/// <summary>
		/// Base version and data, then the mods (count and data IDs), the no-drop flag and the
		/// alternative loot ID. LoadVersion1 reads them in this order.
		/// </summary>
		public override void Save(BinaryWriter writer)
		{
			PersistentUtils.WriteInt(writer, base.GetSaveVersion());
			base.Save(writer);

			PersistentUtils.WriteInt(writer, m_persistentEquippable.ItemMods.Count);
			for (int i = 0; i < m_persistentEquippable.ItemMods.Count; ++i)
			{
				PersistentUtils.WriteGuid(writer, m_persistentEquippable.ItemMods[i].ItemModData.ID);
			}
			PersistentUtils.WriteBool(writer, m_persistentEquippable.NeverDropAsLoot);
			PersistentUtils.WriteGuid(writer, m_persistentEquippable.LootDropAlternativeDataID);
		}

		public override void SaveJson(StringBuilder writer)
		{
			base.SaveJson(writer);
			PersistentUtils.WriteJsonComma(writer);

			PersistentUtils.WriteJsonArrayBegin(writer, "ItemMods");
			for (int i = 0; i < m_persistentEquippable.ItemMods.Count; ++i)
			{
				if (i != 0)
				{
					PersistentUtils.WriteJsonComma(writer);
				}
				PersistentUtils.WriteJsonArrayValue(writer, m_persistentEquippable.ItemMods[i].ItemModData.ID.ToString());
			}
			PersistentUtils.WriteJsonArrayEnd(writer);
			PersistentUtils.WriteJsonComma(writer);

			PersistentUtils.WriteJsonBool(writer, "NeverDropAsLoot", m_persistentEquippable.NeverDropAsLoot);
			PersistentUtils.WriteJsonComma(writer);
			PersistentUtils.WriteJsonGuid(writer, "LootDropAlternativeDataID", m_persistentEquippable.LootDropAlternativeDataID);
		}

		public override void Load(BinaryReader reader, int version)
		{
			m_loadVersion = version;
			switch (m_loadVersion)
			{
				case SaveVersion:
					LoadVersion1(reader);
					break;
				default:
					throw new Exception("Invalid version number " + version + " passed into Equippable.");
			}
		}

		public override void LoadJson(JsonTextReader jsonReader)
		{
		}

		private void LoadVersion1(BinaryReader reader)
		{
			int baseVersion = PersistentUtils.ReadInt(reader);
			base.Load(reader, baseVersion);

			m_persistentEquippable.ItemMods.Clear();
			int modCount = PersistentUtils.ReadInt(reader);
			for (int i = 0; i < modCount; ++i)
			{
				// Mods whose data no longer resolves are dropped.
				ItemModGameData modData = ResourceManager.GetGameDataObject(PersistentUtils.ReadGuid(reader)) as ItemModGameData;
				if (modData != null)
				{
					m_persistentEquippable.ItemMods.Add(ItemModManager.Allocate(modData));
				}
			}
			m_persistentEquippable.NeverDropAsLoot = PersistentUtils.ReadBool(reader);
			m_persistentEquippable.LootDropAlternativeDataID = PersistentUtils.ReadGuid(reader);
		}
		#endregion

		#region Data
		public EquippableGameData EquippableGameData
		{
			get { return ItemData as EquippableGameData; }
		}

		/// <summary>
		/// The item's soulbind, made the first time it is asked for; null when the item's data
		/// has no soulbind component.
		/// </summary>
		public Goals.Soulbind Soulbind
		{
			get
			{
				if (m_soulbind == null && ItemData != null)
				{
					SoulbindComponent soulbindData = ItemData.GetComponent(typeof(SoulbindComponent)) as SoulbindComponent;
					if (soulbindData != null)
					{
						m_soulbind = new Goals.Soulbind(this, soulbindData);
					}
				}
				return m_soulbind;
			}
		}
		[NonSerialized]
		private Goals.Soulbind m_soulbind;

		/// <summary>
		/// Whether only the player character may bind the item (see Soulbind).
		/// </summary>
		public bool RestrictedToPlayer
		{
			get { return Soulbind != null && Soulbind.GameData.RestrictedToPlayer; }
		}

		/// <summary>
		/// The slot this item sits in while equipped; None while it is not.
		/// </summary>
		public EquipmentSlot EquippedSlot { get; set; }

		/// <summary>
		/// The character wearing or wielding this item; null while it is not equipped.
		/// </summary>
		public GameObject EquippedOwner { get; private set; }

		public Equipment OwnerEquipment
		{
			get { return EquippedOwner != null ? EquippedOwner.GetComponent<Equipment>() : null; }
		}

		/// <summary>
		/// The attack a weapon makes, made for its owner when it is equipped.
		/// </summary>
		public AttackBase Attack
		{
			get { return m_attack; }
		}

		/// <summary>
		/// The weapon kind, from the weapon type component of the item's data; items without one
		/// (everything that is not a weapon) are None.
		/// </summary>
		public WeaponType EquipmentType
		{
			get
			{
				WeaponTypeComponent weaponType = ItemData.GetComponent<WeaponTypeComponent>();
				return weaponType != null ? weaponType.Type : WeaponType.None;
			}
		}

		/// <summary>
		/// The status effect that summoned this item, for summoned weapons; null otherwise.
		/// </summary>
		public StatusEffectInstance SummoningEffect { get; set; }

		public bool IsSummoned
		{
			get { return SummoningEffect != null; }
		}

		/// <summary>
		/// Whether the item is put away (sheathed weapon, stowed grimoire) rather than held.
		/// </summary>
		public bool IsSheathed { get; set; }

		/// <summary>
		/// The visual of this item on its owner, when it has one.
		/// </summary>
		public ItemRenderer ItemRenderer { get; set; }

		/// <summary>
		/// Puts the item's visual back on its owner's slot and shows it (hidden while sheathed).
		/// </summary>
		public void RefreshRenderer()
		{
			if (ItemRenderer == null || EquippedOwner == null)
			{
				return;
			}
			ItemRenderer.AttachToSlot(EquippedOwner, EquippedSlot);
			ItemRenderer.SetRenderingEnabled(!IsSheathed);
		}

		public void LaunchPropVFX(int index, VisualStateEffectEvent effectEvent)
		{
			if (ItemRenderer != null)
			{
				ItemRenderer.SetPropVFXActive(index, true);
			}
		}

		public void ClearPropVFX(int index)
		{
			if (ItemRenderer != null)
			{
				ItemRenderer.SetPropVFXActive(index, false);
			}
		}

		/// <summary>
		/// The spell book of a grimoire item; null for every other item.
		/// </summary>
		public Grimoire Grimoire { get; protected set; }

		public bool IsGrimoire
		{
			get { return Grimoire != null; }
		}

		/// <summary>
		/// A summoned weapon stays in hand until its summoning ends.
		/// </summary>
		public bool CanUnequip()
		{
			return !IsSummoned;
		}

		public ArmorComponent GetArmorComponent()
		{
			return ItemData.GetComponent<ArmorComponent>();
		}

		public ShieldComponent GetShieldComponent()
		{
			return ItemData.GetComponent<ShieldComponent>();
		}

		public bool NeverDropAsLoot
		{
			get { return m_persistentEquippable.NeverDropAsLoot; }
		}

		public void SetToNeverDropAsLoot()
		{
			m_persistentEquippable.NeverDropAsLoot = true;
		}

		public void SetLootDropAlternativeData(EquippableGameData alternativeData)
		{
			m_persistentEquippable.LootDropAlternativeDataID = (alternativeData != null) ? alternativeData.ID : Guid.Empty;
		}
		#endregion

		#region Slots
		/// <summary>
		/// The slot the item's data names. For a weapon it says which hands it may be held in
		/// (see PermittedEquipmentSlot); BothPrimaryAndSecondary is a two-handed weapon.
		/// </summary>
		public EquipmentSlot PermittedEquipmentSlot
		{
			get { return EquippableGameData != null ? EquippableGameData.EquipmentSlot : EquipmentSlot.None; }
		}

		public bool IsTwoHanded
		{
			get { return PermittedEquipmentSlot == Game.PermittedEquipmentSlot.BothPrimaryAndSecondary; }
		}

		/// <summary>
		/// The slot the item goes in when none is asked for: weapons go to the primary hand unless
		/// they may only be held in the secondary one.
		/// </summary>
		public EquipmentSlot GetPreferredSlot()
		{
			EquipmentSlot slot = PermittedEquipmentSlot;
			switch (slot)
			{
				case Game.PermittedEquipmentSlot.PrimaryWeaponOnly:
				case Game.PermittedEquipmentSlot.BothPrimaryAndSecondary:
				case Game.PermittedEquipmentSlot.AnyWeapon:
					return EquipmentSlot.PrimaryWeapon;
				case Game.PermittedEquipmentSlot.SecondaryWeaponOnly:
					return EquipmentSlot.SecondaryWeapon;
			}
			return slot;
		}

		public static bool IsWeapon(EquipmentSlot slot)
		{
			return IsPrimaryWeapon(slot) || IsSecondaryWeapon(slot);
		}

		public static bool IsPrimaryWeapon(EquipmentSlot slot)
		{
			return slot == EquipmentSlot.PrimaryWeapon || slot == EquipmentSlot.PrimaryWeapon2 || slot == EquipmentSlot.PrimaryWeaponSummoned;
		}

		public static bool IsSecondaryWeapon(EquipmentSlot slot)
		{
			return slot == EquipmentSlot.SecondaryWeapon || slot == EquipmentSlot.SecondaryWeapon2 || slot == EquipmentSlot.SecondaryWeaponSummoned;
		}
		#endregion

		#region Equip
		/// <summary>
		/// Called when the item goes into a slot of the owner and is worn or held: a weapon makes
		/// its attack for the owner, and the owner gets the item's proficiency.
		/// </summary>
		public virtual void Equip(GameObject owner, EquipmentSlot slot)
		{
			EquippedOwner = owner;
			EquippedSlot = slot;
			Location = ItemLocation.Equipped;
			EnsureAttack(owner);

			if (owner != null)
			{
				m_inHand = true;
				ValidateProficiencyAbility(owner);
			}
		}

		/// <summary>
		/// Called for a weapon kept by the owner in a weapon set that is not in hand: it keeps its
		/// attack (and, for a firearm, whether it is loaded) but no longer grants its proficiency.
		/// </summary>
		public void PutAway(GameObject owner, EquipmentSlot slot)
		{
			if (m_inHand)
			{
				RemoveProficiencyAbility(owner);
				m_inHand = false;
			}
			EquippedOwner = owner;
			EquippedSlot = slot;
			Location = ItemLocation.Equipped;
			EnsureAttack(owner);
		}

		/// <summary>
		/// Makes sure the owner has the proficiency ability this item grants.
		/// </summary>
		public void ValidateProficiencyAbility(GameObject owner)
		{
			CharacterStats stats = owner.GetComponent<CharacterStats>();
			if (stats != null && EquippableGameData != null && !DataObject.IsNullOrEmpty(EquippableGameData.ProficientAbility))
			{
				stats.AddProficiencyAbility(this);
			}
		}

		/// <summary>
		/// Called when the item leaves the owner's slot: the owner loses the item's proficiency
		/// (unless the other hand still gives it), and the item forgets its owner, slot and attack.
		/// </summary>
		public virtual void UnEquip(GameObject owner, EquipmentSlot slot)
		{
			if (m_inHand && EquippedOwner == owner)
			{
				RemoveProficiencyAbility(owner);
			}
			m_inHand = false;
			if (EquippedOwner == owner)
			{
				EquippedOwner = null;
			}
			EquippedSlot = EquipmentSlot.None;
			m_attack = null;
			if (Location == ItemLocation.Equipped)
			{
				Location = ItemLocation.None;
			}
		}

		private void RemoveProficiencyAbility(GameObject owner)
		{
			CharacterStats stats = (owner != null) ? owner.GetComponent<CharacterStats>() : null;
			if (stats != null && EquippableGameData != null && !DataObject.IsNullOrEmpty(EquippableGameData.ProficientAbility))
			{
				stats.RemoveProficiencyAbility(this);
			}
		}

		/// <summary>
		/// A weapon's attack is made once for each owner.
		/// </summary>
		private void EnsureAttack(GameObject owner)
		{
			WeaponGameData weaponData = ItemData as WeaponGameData;
			if (weaponData == null || owner == null || DataObject.IsNullOrEmpty(weaponData.Attack))
			{
				return;
			}
			if (m_attack == null || m_attack.Owner != owner)
			{
				m_attack = AttackManager.AllocateAttack(weaponData.Attack, owner);
				if (m_attack != null)
				{
					m_attack.Origin = this;
				}
			}
		}
		#endregion

		#region Item Mods
		public List<ItemMod> AttachedItemMods
		{
			get { return m_persistentEquippable.ItemMods; }
		}

		public ItemMod AttachItemMod(ItemModGameData modData)
		{
			ItemMod mod = ItemModManager.Allocate(modData);
			if (mod != null)
			{
				m_persistentEquippable.ItemMods.Add(mod);
				OnItemModsChanged.Trigger(this);
			}
			return mod;
		}

		/// <summary>
		/// Removes the first attached mod made from the data. Returns false when none is attached.
		/// </summary>
		public bool DestroyFirstMod(ItemModGameData modData)
		{
			for (int i = 0; i < m_persistentEquippable.ItemMods.Count; ++i)
			{
				if (m_persistentEquippable.ItemMods[i].ItemModData == modData)
				{
					m_persistentEquippable.ItemMods.RemoveAt(i);
					OnItemModsChanged.Trigger(this);
					return true;
				}
			}
			return false;
		}

		public bool HasItemMod(ItemModGameData modData)
		{
			for (int i = 0; i < m_persistentEquippable.ItemMods.Count; ++i)
			{
				if (m_persistentEquippable.ItemMods[i].ItemModData.ID == modData.ID)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Adds the extra damage the attached item mods proc to a hit made with this item. The item
		/// mod data (name, description, category, cost) defines no damage procs, so nothing is
		/// added for the mods there are now.
		/// </summary>
		public void ApplyItemModDamageProcs(DamageInfo damage)
		{
		}

		/// <summary>
		/// An item with any mods stacks only with an item that has the same mods.
		/// </summary>
		public override bool HasSameUniqueData(Item other)
		{
			Equippable otherEquippable = other as Equippable;
			if (!base.HasSameUniqueData(other) || otherEquippable == null)
			{
				return false;
			}
			if (otherEquippable.AttachedItemMods.Count != AttachedItemMods.Count)
			{
				return false;
			}
			for (int i = 0; i < AttachedItemMods.Count; ++i)
			{
				if (!otherEquippable.HasItemMod(AttachedItemMods[i].ItemModData))
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// The clone carries the same mods and loot settings.
		/// </summary>
		public override Item Clone()
		{
			Equippable clone = base.Clone() as Equippable;
			if (clone != null)
			{
				for (int i = 0; i < AttachedItemMods.Count; ++i)
				{
					clone.m_persistentEquippable.ItemMods.Add(ItemModManager.Allocate(AttachedItemMods[i].ItemModData));
				}
				clone.m_persistentEquippable.NeverDropAsLoot = m_persistentEquippable.NeverDropAsLoot;
				clone.m_persistentEquippable.LootDropAlternativeDataID = m_persistentEquippable.LootDropAlternativeDataID;
			}
			return clone;
		}
		#endregion

		public override void Destroy()
		{
			if (EquippedOwner != null)
			{
				UnEquip(EquippedOwner, EquippedSlot);
			}
			base.Destroy();
		}
	}
}
