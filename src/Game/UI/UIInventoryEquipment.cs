using Game.GameData;
using UnityEngine;

namespace Game.UI
{
	/// <summary>
	/// The equipment slots of the character shown in the inventory window: each slot (a grid item
	/// with its EquipmentSlot) shows what is worn there, weapon slots the selected weapon set's.
	/// Dropping an item equips it, what it replaces goes back where the item came from, and taking
	/// an item out unequips it. A locked slot or a character whose equipment is locked takes
	/// nothing.
	/// </summary>
	public class UIInventoryEquipment : UIInventoryItemZone
	{
		private GameObject m_lastEquippedCharacter;

		protected CharacterStats SelectedCharacter
		{
			get
			{
				UIInventoryManager manager = UISingletonHudWindow<UIInventoryManager>.Instance;
				return (manager != null) ? manager.SelectedObject : null;
			}
		}

		protected Equipment SelectedEquipment
		{
			get
			{
				CharacterStats character = SelectedCharacter;
				return (character != null) ? character.GetComponent<Equipment>() : null;
			}
		}

		protected override void OnyxStart()
		{
			base.OnyxStart();
			UIInventoryManager manager = UISingletonHudWindow<UIInventoryManager>.Instance;
			if (manager != null)
			{
				manager.OnSelectedObjectChanged.Subscribe(Reload);
			}
		}

		protected override void OnyxDestroy()
		{
			UIInventoryManager manager = UISingletonHudWindow<UIInventoryManager>.Instance;
			if (manager != null)
			{
				manager.OnSelectedObjectChanged.Unsubscribe(Reload);
			}
			base.OnyxDestroy();
		}

		/// <summary>
		/// The weapon set a weapon slot of this zone stands for: here always the selected one.
		/// </summary>
		protected virtual int GetWeaponSetIndex(UIInventoryBaseGridItem where)
		{
			Equipment equipment = SelectedEquipment;
			return (equipment != null) ? equipment.CurrentItems.SelectedWeaponSet : 0;
		}

		public UIInventoryBaseGridItem GetGridItemForSlot(EquipmentSlot slot)
		{
			for (int i = 0; i < m_children.Count; i++)
			{
				UIInventoryGridItem gridItem = m_children[i] as UIInventoryGridItem;
				if (gridItem != null && gridItem.EquipmentSlot == slot && IsShownSlot(gridItem))
				{
					return gridItem;
				}
			}
			return null;
		}

		/// <summary>
		/// Whether the grid item is the one that stands for its slot now.
		/// </summary>
		protected virtual bool IsShownSlot(UIInventoryGridItem gridItem)
		{
			return true;
		}

		public override void Reload()
		{
			Equipment equipment = SelectedEquipment;
			for (int i = 0; i < m_children.Count; i++)
			{
				UIInventoryGridItem gridItem = m_children[i] as UIInventoryGridItem;
				if (gridItem == null)
				{
					continue;
				}
				Equippable equipped = null;
				if (equipment != null)
				{
					if (Equippable.IsWeapon(gridItem.EquipmentSlot))
					{
						equipped = equipment.CurrentItems.GetWeaponInSlot(gridItem.EquipmentSlot, GetWeaponSetIndex(gridItem));
					}
					else if (equipment.HasEquipmentSlot(gridItem.EquipmentSlot))
					{
						equipped = equipment.CurrentItems.GetItemInSlot(gridItem.EquipmentSlot);
					}
					gridItem.Blocked = !equipment.HasEquipmentSlot(gridItem.EquipmentSlot) || equipment.IsSlotLocked(gridItem.EquipmentSlot);
				}
				gridItem.SetItem(equipped);
			}
		}

		/// <summary>
		/// Whether an item that names the permitted slot may go in the slot: a weapon by the hands
		/// it may be held in, a ring in either ring slot, anything else only in its own slot.
		/// </summary>
		public static bool SlotAccepts(Equippable item, EquipmentSlot slot)
		{
			EquipmentSlot permitted = item.PermittedEquipmentSlot;
			if (Equippable.IsPrimaryWeapon(slot))
			{
				return permitted == PermittedEquipmentSlot.PrimaryWeaponOnly || permitted == PermittedEquipmentSlot.BothPrimaryAndSecondary || permitted == PermittedEquipmentSlot.AnyWeapon;
			}
			if (Equippable.IsSecondaryWeapon(slot))
			{
				return permitted == PermittedEquipmentSlot.SecondaryWeaponOnly || permitted == PermittedEquipmentSlot.AnyWeapon;
			}
			if (slot == EquipmentSlot.LeftRing || slot == EquipmentSlot.RightRing)
			{
				return permitted == EquipmentSlot.LeftRing || permitted == EquipmentSlot.RightRing;
			}
			return permitted == slot;
		}

		protected override bool CanAddItemImpl(Item item, UIInventoryGridItem where)
		{
			Equippable equippable = item as Equippable;
			CharacterStats character = SelectedCharacter;
			Equipment equipment = SelectedEquipment;
			if (equippable == null || where == null || character == null || equipment == null || character.IsEquipmentLocked)
			{
				return false;
			}
			return equipment.HasEquipmentSlot(where.EquipmentSlot) && !equipment.IsSlotLocked(where.EquipmentSlot) && SlotAccepts(equippable, where.EquipmentSlot);
		}

		/// <summary>
		/// Equips the item in the slot and returns what it replaced, for the caller to put back.
		/// </summary>
		protected override Item AddItemImpl(Item item, UIInventoryGridItem where)
		{
			Equippable equippable = item as Equippable;
			Equipment equipment = SelectedEquipment;
			if (equippable == null || where == null || equipment == null)
			{
				return item;
			}
			Equippable replaced = equipment.Equip(equippable, where.EquipmentSlot, GetWeaponSetIndex(where), true);
			m_lastEquippedCharacter = equipment.gameObject;
			AfterChange();
			return replaced;
		}

		protected override Item RemoveItemImpl(Item item, UIInventoryBaseGridItem where)
		{
			UIInventoryGridItem gridItem = where as UIInventoryGridItem;
			Equipment equipment = SelectedEquipment;
			if (gridItem == null || equipment == null || item == null)
			{
				return null;
			}
			Equippable removed = Equippable.IsWeapon(gridItem.EquipmentSlot)
				? equipment.UnEquip(gridItem.EquipmentSlot, GetWeaponSetIndex(where))
				: equipment.UnEquip(gridItem.EquipmentSlot);
			AfterChange();
			return removed;
		}

		private void AfterChange()
		{
			Reload();
			UIInventoryManager manager = UISingletonHudWindow<UIInventoryManager>.Instance;
			if (manager != null)
			{
				manager.ReloadStats();
				manager.RefreshPartyMemberAppearance();
			}
		}

		/// <summary>
		/// The last character who was given an item while the window was open acknowledges it
		/// when the window closes.
		/// </summary>
		public void PlayEquipChatterOnHide()
		{
			if (m_lastEquippedCharacter != null && ChatterManager.Instance != null)
			{
				ChatterManager.Instance.StartSoundSetChatter(ChatterEventType.Confirm, m_lastEquippedCharacter);
			}
			m_lastEquippedCharacter = null;
		}
	}
}
