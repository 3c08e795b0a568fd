using Game.GameData;

namespace Game.UI
{
	/// <summary>
	/// The weapon sets of the character shown in the inventory window: one primary and one
	/// secondary slot per set, each a grid item whose SlotIndex is its set. Sets the character
	/// cannot use are blocked. Dropping a weapon equips it in that set, what it replaces goes back
	/// where the weapon came from, and taking one out unequips it.
	/// </summary>
	public class UIInventoryWeaponSetManager : UIInventoryItemZone
	{
		private Equipment SelectedEquipment
		{
			get
			{
				UIInventoryManager manager = UISingletonHudWindow<UIInventoryManager>.Instance;
				CharacterStats character = (manager != null) ? manager.SelectedObject : null;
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
		/// Called when the window opens: shows the selected character's sets.
		/// </summary>
		public void Init()
		{
			Reload();
		}

		/// <summary>
		/// The slot of the selected weapon set.
		/// </summary>
		public UIInventoryBaseGridItem GetGridItemForSlot(EquipmentSlot slot)
		{
			Equipment equipment = SelectedEquipment;
			int selected = (equipment != null) ? equipment.CurrentItems.SelectedWeaponSet : 0;
			for (int i = 0; i < m_children.Count; i++)
			{
				UIInventoryGridItem gridItem = m_children[i] as UIInventoryGridItem;
				if (gridItem != null && gridItem.EquipmentSlot == slot && gridItem.SlotIndex == selected)
				{
					return gridItem;
				}
			}
			return null;
		}

		public override void Reload()
		{
			Equipment equipment = SelectedEquipment;
			int usableSets = (equipment != null) ? equipment.WeaponSetCount : 0;
			for (int i = 0; i < m_children.Count; i++)
			{
				UIInventoryGridItem gridItem = m_children[i] as UIInventoryGridItem;
				if (gridItem == null)
				{
					continue;
				}
				bool usable = equipment != null && gridItem.SlotIndex < usableSets && gridItem.SlotIndex < EquipmentSet.WeaponSetCount;
				gridItem.Blocked = !usable || equipment.IsSlotLocked(gridItem.EquipmentSlot);
				gridItem.SetItem(usable ? equipment.CurrentItems.GetWeaponInSlot(gridItem.EquipmentSlot, gridItem.SlotIndex) : null);
			}
		}

		protected override bool CanAddItemImpl(Item item, UIInventoryGridItem where)
		{
			Equippable equippable = item as Equippable;
			Equipment equipment = SelectedEquipment;
			if (equippable == null || where == null || equipment == null || where.Blocked)
			{
				return false;
			}
			CharacterStats character = equipment.GetComponent<CharacterStats>();
			return (character == null || !character.IsEquipmentLocked) && UIInventoryEquipment.SlotAccepts(equippable, where.EquipmentSlot);
		}

		protected override Item AddItemImpl(Item item, UIInventoryGridItem where)
		{
			Equippable equippable = item as Equippable;
			Equipment equipment = SelectedEquipment;
			if (equippable == null || where == null || equipment == null)
			{
				return item;
			}
			Equippable replaced = equipment.Equip(equippable, where.EquipmentSlot, where.SlotIndex, true);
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
			Equippable removed = equipment.UnEquip(gridItem.EquipmentSlot, gridItem.SlotIndex);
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
			}
		}
	}
}
