// The HUD part's scene objects for the Store windows: the inventory window's party and stash grids, equipment slots
// and weapon set slots (the drag and drop targets of its items), and the store window with its goods page, whose grids show
// the vendor's and the party's items, each slot with its price, and the tabs that pick the party's inventory or stash.
using System.IO;
using Game;
using Game.GameData;
using Game.UI;
using UnityEngine;

namespace Host
{
	public static partial class Start
	{
		static void BuildHudStore(TextWriter log)
		{
			UIInventoryManager inventory = HudRoot.GetComponentInChildren<UIInventoryManager>(true);
			if (inventory != null)
			{
				// The window's panel, faded in once the paperdoll is ready.
				if (inventory.GetComponent<UIPanel>() == null)
				{
					inventory.gameObject.AddComponent<UIPanel>();
				}
				// The stash grid, in the window's content: it loads the stash whenever the window shows it.
				GameObject stash = new GameObject("Stash");
				stash.transform.SetParent(inventory.Window.transform, false);
				stash.AddComponent<UIInventoryStashGrid>().ItemGrid = ItemGrid(stash, "StashGrid", 8, null);
				// The party grid, in the window's content: the window loads the selected member's inventory into it;
				// the label beside it tells how much room is left in that inventory.
				ItemGrid(inventory.InventoryGrid.gameObject, null, 16, null).transform.SetParent(inventory.Window.transform, false);
				AddWired<UIInventoryFreeSlotsLabel>(inventory.Window, "FreeSlots");
				// The paperdoll's equipment slots (its weapon slots show the selected weapon set), and one primary
				// and one secondary slot per weapon set.
				EquipmentSlot[] slots = new EquipmentSlot[]
				{
					EquipmentSlot.PrimaryWeapon, EquipmentSlot.SecondaryWeapon,
					EquipmentSlot.Head, EquipmentSlot.Neck, EquipmentSlot.Armor, EquipmentSlot.Waist, EquipmentSlot.Feet,
					EquipmentSlot.Hands, EquipmentSlot.LeftRing, EquipmentSlot.RightRing, EquipmentSlot.Cape, EquipmentSlot.GrimoireOrTrinket,
				};
				foreach (EquipmentSlot slot in slots)
				{
					AddWired<UIInventoryGridItem>(inventory.Equipment.gameObject, slot.ToString()).EquipmentSlot = slot;
				}
				for (int set = 0; set < EquipmentSet.WeaponSetCount; set++)
				{
					foreach (EquipmentSlot slot in new EquipmentSlot[] { EquipmentSlot.PrimaryWeapon, EquipmentSlot.SecondaryWeapon })
					{
						UIInventoryGridItem item = AddWired<UIInventoryGridItem>(inventory.WeaponSets.gameObject, slot.ToString() + set);
						item.EquipmentSlot = slot;
						item.SlotIndex = set;
					}
				}
			}

			// The store window: the vendor's goods at the vendor's price, the party's items at what the vendor pays.
			UIStoreManager store = TryWire<UIStoreManager>(log, "UIStoreManager");
			if (store != null)
			{
				ItemGrid(store.StorePage.StoreGrid.gameObject, null, 8, UIInventoryGridItemCost.BuySellMode.Buy);
				ItemGrid(store.StorePage.PlayerGrid.gameObject, null, 8, UIInventoryGridItemCost.BuySellMode.Sell);
				store.StorePage.StoreGrid.IsStore = true;
				// The page has no buying or selling code: the vendor's grid neither gives nor takes items by drag.
				ItemFilter all = (ItemFilter)((int)ItemFilter.ShipCrew * 2 - 1);
				store.StorePage.StoreGrid.RemovalLocked = all;
				store.StorePage.StoreGrid.InsertionLocked = all;
				foreach (PartyInventoryType tab in new PartyInventoryType[] { PartyInventoryType.Inventory, PartyInventoryType.Stash })
				{
					GameObject button = new GameObject(tab + "Tab");
					button.transform.SetParent(store.StorePage.transform, false);
					button.AddComponent<UIMultiSpriteImageButton>().IsToggle = true;
					button.AddComponent<UIStoreViewingButton>().Action = tab;
				}
			}
		}

		/// <summary>
		/// An item grid (the given object's, or a new child's) with its slots; with a mode, each slot shows its item's
		/// price in its cost label.
		/// </summary>
		static UIInventoryItemGrid ItemGrid(GameObject parent, string name, int count, UIInventoryGridItemCost.BuySellMode? mode)
		{
			GameObject gridObject = parent;
			if (name != null)
			{
				gridObject = new GameObject(name);
				gridObject.transform.SetParent(parent.transform, false);
			}
			for (int i = 0; i < count; i++)
			{
				UIInventoryGridItem slot = AddWired<UIInventoryGridItem>(gridObject, "Slot" + i);
				if (mode.HasValue)
				{
					Label<UIInventoryGridItemCost>(slot.gameObject, "Cost").Mode = mode.Value;
				}
			}
			UIInventoryItemGrid grid = gridObject.GetComponent<UIInventoryItemGrid>();
			return grid != null ? grid : gridObject.AddComponent<UIInventoryItemGrid>();
		}
	}
}
