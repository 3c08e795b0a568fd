/*
 * Drives the inventory and store windows with the messages the UI itself receives: "OnClick" picks
 * an item up or drops it, and "OnDrop" delivers a drop onto a target. Most tests start from
 * OpenInventory, which boots the test scene, opens the window on the player and returns the stash
 * grid. Items are then added to the player's stash and found in the grid with SlotOf, and
 * weapon-set slots with WeaponSlot. Drag pairs the pick-up click with the drop click. Each move is
 * checked on the UI slots and again on the Equipment or inventory behind them.
 */
using System;
using Game.GameData;
using Game.UI;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class InventoryAndStoreTests
	{
		/// <summary>
		/// Item data IDs that the tests add to inventories and then look up again through
		/// ItemData.ID.
		/// </summary>
		static readonly Guid SwordID = new Guid("00000000-0000-4000-8000-000000000060");
		static readonly Guid SpearID = new Guid("00000000-0000-4000-8000-000000014002");

		/// <summary>
		/// Resolves game data of type T by ID through ResourceManager; the result is added to
		/// inventories or compared with what the UI shows.
		/// </summary>
		static T Data<T>(Guid id) where T : Onyx.GameDataObject
		{
			return ResourceManager.GetGameDataObject<T>(id);
		}

		/// <summary>Boots, opens the inventory window on the player and returns its stash grid.</summary>
		static UIInventoryItemGrid OpenInventory()
		{
			// The boot report carries the player object, and SelectCharacter needs it before
			// ShowWindow can open on that character.
			Host.Start.Report report = TestScene.Boot();
			TestScene.Frames(2);
			UIInventoryManager window = UIInventoryManager.Instance;
			window.SelectCharacter(report.Player);
			// ShowWindow reports whether the window opened; the rest of the helper relies on it
			// being open.
			Assert.True(window.ShowWindow());
			// The alpha and paperdoll assertions below hold only after these three frames have
			// run.
			TestScene.Frames(3);
			// Once the player's paperdoll copy is ready, the window fades in and draws it.
			Assert.Equal(1f, window.GetComponent<UIPanel>().alpha);
			Assert.Same(report.Player.GetComponent<PartyMember>().PaperdollCharacter, Paperdoll.ActivePaperdollCharacter);
			// The stash grid found under the window is returned, so callers click the same grid
			// the player sees.
			return window.Window.GetComponentInChildren<UIInventoryStashGrid>().ItemGrid;
		}

		static UIInventoryGridItem SlotOf(UIInventoryItemZone zone, Item item)
		{
			// Returns the first slot under the zone that holds this exact item, or null when none
			// does; tests use null to assert that an item has left a zone.
			return Array.Find(zone.GetComponentsInChildren<UIInventoryGridItem>(), s => s.Item == item);
		}

		static UIInventoryGridItem WeaponSlot(int set)
		{
			// Picks the primary-weapon slot of the given set from the WeaponSets container; set 0
			// is the slot the tests equip into.
			return Array.Find(UIInventoryManager.Instance.WeaponSets.GetComponentsInChildren<UIInventoryGridItem>(), s => s.EquipmentSlot == EquipmentSlot.PrimaryWeapon && s.SlotIndex == set);
		}

		/// <summary>
		/// Moves a sword from the stash to weapon set 0 and back, checking the slot, the player's
		/// Equipment and the stash after each move.
		/// </summary>
		[Fact]
		public void DragFromStashOntoWeaponSlotEquipsAndBack()
		{
			UIInventoryItemGrid stash = OpenInventory();
			StashInventory stashInventory = GameState.PlayerCharacter.Inventory.StashInventory;
			// The sword is added to the stash inventory, and the grid's Inventory is the same
			// stash, so it is found there by its ID.
			stashInventory.AddItems(Data<ItemGameData>(SwordID), 1);
			Item sword = stash.Inventory.ItemList.Find(i => i.ItemData.ID == SwordID);
			UIInventoryGridItem from = SlotOf(stash, sword);
			Assert.NotNull(from);

			// A click picks the item up, a click on the weapon set's slot drops it there.
			from.gameObject.SendMessage("OnClick");
			Assert.Same(sword, UIGlobalInventory.Instance.DraggedItem);
			UIInventoryGridItem weapon = WeaponSlot(0);
			// The slot must start empty, so that this drop is a plain equip and not a swap.
			Assert.True(weapon.IsEmpty);
			weapon.gameObject.SendMessage("OnClick");
			// A finished drop ends the drag, and the sword must appear in the slot and in
			// Equipment at set 0, and be gone from the stash.
			Assert.False(UIGlobalInventory.Instance.IsDraggingItem);
			Assert.Same(sword, weapon.Item);
			Assert.Same(sword, GameState.PlayerCharacter.GetComponent<Equipment>().CurrentItems.GetWeaponInSlot(EquipmentSlot.PrimaryWeapon, 0));
			Assert.Null(SlotOf(stash, sword));

			// Dragged back onto an empty stash slot, it is unequipped into the stash.
			weapon.gameObject.SendMessage("OnClick");
			// The first empty stash slot receives OnDrop with its own object as the drop argument.
			UIInventoryGridItem empty = Array.Find(stash.GetComponentsInChildren<UIInventoryGridItem>(), s => s.IsEmpty);
			empty.gameObject.SendMessage("OnDrop", empty.gameObject);
			Assert.True(weapon.IsEmpty);
			Assert.Null(GameState.PlayerCharacter.GetComponent<Equipment>().CurrentItems.GetWeaponInSlot(EquipmentSlot.PrimaryWeapon, 0));
			Assert.NotNull(SlotOf(stash, sword));
		}

		/// <summary>
		/// Checks that the party grid shows the player's own inventory, that a category filter dims
		/// the sword's icon, and that dragging the sword to the stash updates the free-slots label.
		/// </summary>
		[Fact]
		public void PartyGridShowsTheMembersItemsAndTradesThemWithTheStash()
		{
			UIInventoryItemGrid stash = OpenInventory();
			UIInventoryItemGrid party = UIInventoryManager.Instance.InventoryGrid;
			PlayerInventory inventory = GameState.PlayerCharacter.Inventory;
			Assert.Same(inventory, party.Inventory);
			// No item is added here, so the sword is expected to be in the player's inventory
			// already.
			Item sword = inventory.ItemList.Find(i => i.ItemData.ID == SwordID);
			UIInventoryGridItem slot = SlotOf(party, sword);
			// Compared to three decimal places: an unfiltered icon is fully opaque.
			Assert.Equal(1f, slot.Icon.alpha, 3);
			TMPro.TextMeshPro free = UIInventoryManager.Instance.GetComponentInChildren<UIInventoryFreeSlotsLabel>().FreeSpace;
			// The label shows GetFreeSpace as plain text.
			Assert.Equal(inventory.GetFreeSpace().ToString(), free.text);
			// The category filter dims what it does not take.
			try
			{
				// The filter lives in the static UIInventoryFilterManager, so the finally block
				// clears it even when an assertion fails; otherwise it would carry over into later
				// tests.
				UIInventoryFilterManager.SetFilter(ItemFilter.Armor);
				// Reload applies the filter to the slots; without it the icon keeps its previous
				// alpha.
				party.Reload();
				Assert.Equal(UIInventoryBaseGridItem.FilteredIconAlpha, slot.Icon.alpha, 3);
			}
			finally
			{
				UIInventoryFilterManager.ClearFilters();
			}

			// Dragged onto the stash, the item leaves the member's inventory, which has a slot more free.
			Drag(slot, Array.Find(stash.GetComponentsInChildren<UIInventoryGridItem>(), s => s.IsEmpty));
			Assert.Null(SlotOf(party, sword));
			Assert.NotNull(SlotOf(stash, sword));
			// GetFreeSpace is read again after the move, so the label must have been refreshed to
			// the new count.
			Assert.Equal(inventory.GetFreeSpace().ToString(), free.text);
		}

		/// <summary>
		/// Builds a Vendor and a Store on an inactive object and activates it only once RatesID is
		/// set, so the components' Unity startup already sees the rates.
		/// </summary>
		static Store Shop()
		{
			GameObject go = new GameObject("Shop");
			go.SetActive(false);
			go.AddComponent<Vendor>().RatesID = "00000000-0000-4000-8000-000000009002";
			Store store = go.AddComponent<Store>();
			go.SetActive(true);
			return store;
		}

		/// <summary>
		/// Checks the cost labels in both store grids, the switch of the player grid between
		/// inventory and stash, and that the tabs hide on another page.
		/// </summary>
		[Fact]
		public void StoreShowsPricesOfGoodsAndPartyItemsPerViewedTab()
		{
			TestScene.Boot();
			TestScene.Frames(2);
			Store store = Shop();
			store.AddItems(Data<ItemGameData>(SwordID), 1);
			UIStoreManager window = UIStoreManager.Instance;
			Assert.True(window.OpenStore(store));
			// The vendor's sword (value 100) at its sell rate 2, the party's at its buy rate 0.25; empty slots show none.
			UIInventoryGridItemCost[] goods = window.StorePage.StoreGrid.GetComponentsInChildren<UIInventoryGridItemCost>();
			Assert.Equal("200 cp", goods[0].Label.text);
			// The second goods slot has no item, so its label is empty.
			Assert.Equal(string.Empty, goods[1].Label.text);
			UIInventoryGridItemCost[] party = window.StorePage.PlayerGrid.GetComponentsInChildren<UIInventoryGridItemCost>();
			// The player grid starts on the inventory tab, as asserted below, so its first slot
			// holds a party item.
			Assert.Equal("25 cp", party[0].Label.text);

			// The stash tab shows the stash beside the goods and lights only its own toggle.
			UIStoreViewingButton[] tabs = window.StorePage.GetComponentsInChildren<UIStoreViewingButton>();
			UIStoreViewingButton stashTab = Array.Find(tabs, t => t.Action == PartyInventoryType.Stash);
			UIStoreViewingButton inventoryTab = Array.Find(tabs, t => t.Action == PartyInventoryType.Inventory);
			Assert.True(inventoryTab.GetComponent<UIMultiSpriteImageButton>().ToggleState);
			stashTab.gameObject.SendMessage("OnClick");
			// The stash tab rebinds the player grid to the stash; the cost labels fetched earlier
			// are still the grid's labels, and the first now shows none.
			Assert.Same(GameState.PlayerCharacter.Inventory.StashInventory, window.StorePage.PlayerGrid.Inventory);
			Assert.Equal(string.Empty, party[0].Label.text);
			Assert.True(stashTab.GetComponent<UIMultiSpriteImageButton>().ToggleState);
			Assert.False(inventoryTab.GetComponent<UIMultiSpriteImageButton>().ToggleState);
			// The vendor's goods are not taken by drag; the tabs show only on the goods page.
			Drag(window.StorePage.StoreGrid.GetComponentInChildren<UIInventoryGridItem>(), Array.Find(window.StorePage.PlayerGrid.GetComponentsInChildren<UIInventoryGridItem>(), s => s.IsEmpty));
			// After the drag the vendor still holds exactly one sword.
			Assert.Equal(1, (int)store.GetItemCount(Data<ItemGameData>(SwordID)));
			// On the Inn page the stash tab is no longer active.
			window.ChangePage(UIStorePageType.Inn);
			Assert.False(stashTab.gameObject.activeSelf);
		}

		/// <summary>
		/// Clicks the source to pick its item up and the target to drop it, with no assertion in
		/// between; callers check the result.
		/// </summary>
		static void Drag(UIInventoryBaseGridItem from, UIInventoryBaseGridItem to)
		{
			from.gameObject.SendMessage("OnClick");
			to.gameObject.SendMessage("OnClick");
		}

		/// <summary>
		/// Equips the sword, drops the spear onto the filled slot to swap them, then checks that a
		/// stash locked against weapons refuses the spear with a message.
		/// </summary>
		[Fact]
		public void DropOnFilledSlotSwapsAndLockedZoneRefusesWithReason()
		{
			UIInventoryItemGrid stash = OpenInventory();
			StashInventory stashInventory = GameState.PlayerCharacter.Inventory.StashInventory;
			stashInventory.AddItems(Data<ItemGameData>(SwordID), 1);
			stashInventory.AddItems(Data<ItemGameData>(SpearID), 1);
			Item sword = stash.Inventory.ItemList.Find(i => i.ItemData.ID == SwordID);
			// Relies on the stash holding only these two items, so the item that is not the sword
			// is the spear.
			Item spear = stash.Inventory.ItemList.Find(i => i != sword);
			UIInventoryGridItem weapon = WeaponSlot(0);
			// The sword is equipped first, so that the spear's drop lands on a filled slot.
			Drag(SlotOf(stash, sword), weapon);
			Assert.Same(sword, weapon.Item);

			// Dropped on the filled weapon slot, the spear is equipped and the sword goes back to the stash.
			Drag(SlotOf(stash, spear), weapon);
			Assert.Same(spear, weapon.Item);
			Assert.NotNull(SlotOf(stash, sword));
			Assert.Null(SlotOf(stash, spear));

			// A zone locked for weapons refuses the spear: the drag ends, the spear stays, the message names why.
			stash.InsertionLocked = ItemFilter.Weapons;
			Drag(weapon, Array.Find(stash.GetComponentsInChildren<UIInventoryGridItem>(), s => s.IsEmpty));
			Assert.False(UIGlobalInventory.Instance.IsDraggingItem);
			Assert.Same(spear, weapon.Item);
			Assert.True(UIGlobalInventory.Instance.MessageLabel.gameObject.activeSelf);
			// The message shows the name of the locked category.
			Assert.Equal("Weapons", UIGlobalInventory.Instance.MessageLabel.text);
		}

		/// <summary>
		/// Checks that the stash filter hides the spear and that dropping the sword back into the
		/// stash adds Weapons to the filter.
		/// </summary>
		[Fact]
		public void StashFilterHidesOtherKindsAndWidensForADroppedOne()
		{
			UIInventoryItemGrid stash = OpenInventory();
			UIInventoryStashGrid stashGrid = stash.GetComponentInParent<UIInventoryStashGrid>();
			GameState.PlayerCharacter.Inventory.StashInventory.AddItems(Data<ItemGameData>(SwordID), 1);
			GameState.PlayerCharacter.Inventory.StashInventory.AddItems(Data<ItemGameData>(SpearID), 1);
			Item sword = stash.Inventory.ItemList.Find(i => i.ItemData.ID == SwordID);
			Item spear = stash.Inventory.ItemList.Find(i => i != sword);
			// The sword is equipped first, so that only the spear is in the stash when the filter
			// is set.
			Drag(SlotOf(stash, sword), WeaponSlot(0));

			stashGrid.CurrentFilter = ItemFilter.Armor;
			// Under the Armor filter the spear has no slot in the grid.
			Assert.Null(SlotOf(stash, spear));
			// The sword dropped back into the stash widens the filter to its kind, and shows.
			Drag(WeaponSlot(0), stash.GetComponentsInChildren<UIInventoryGridItem>()[0]);
			// The filter keeps Armor and adds the dropped item's kind, so the spear shows again as
			// well.
			Assert.Equal(ItemFilter.Armor | ItemFilter.Weapons, stashGrid.CurrentFilter);
			Assert.NotNull(SlotOf(stash, sword));
			Assert.NotNull(SlotOf(stash, spear));
		}

		/// <summary>
		/// Checks that a drop on an inventory receiver moves the dragged item from the stash into
		/// the receiver's inventory.
		/// </summary>
		[Fact]
		public void DropOnPortraitMovesItemIntoItsInventory()
		{
			UIInventoryItemGrid stash = OpenInventory();
			PlayerInventory party = GameState.PlayerCharacter.Inventory;
			party.StashInventory.AddItems(Data<ItemGameData>(SpearID), 1);
			// Relies on the stash being empty before the spear is added, so the spear is the first
			// item.
			Item spear = stash.Inventory.ItemList[0];
			UIInventoryItemReciever portrait = new GameObject("Portrait").AddComponent<UIInventoryItemReciever>();
			// The receiver is pointed at the player's inventory, which is where the drop must
			// land.
			portrait.Reciever = party;

			SlotOf(stash, spear).gameObject.SendMessage("OnClick");
			portrait.gameObject.SendMessage("OnDrop", portrait.gameObject);
			// The drop sets the receiver's static RecievedThisFrame flag.
			Assert.True(UIInventoryItemReciever.RecievedThisFrame);
			Assert.False(UIGlobalInventory.Instance.IsDraggingItem);
			Assert.Null(SlotOf(stash, spear));
			Assert.Contains(spear, party.ItemList);
		}

		/// <summary>
		/// Checks that dropping a weapon on the paperdoll equips it without a slot being chosen.
		/// </summary>
		[Fact]
		public void DropOnPaperdollEquipsTheDraggedWeapon()
		{
			UIInventoryItemGrid stash = OpenInventory();
			GameState.PlayerCharacter.Inventory.StashInventory.AddItems(Data<ItemGameData>(SpearID), 1);
			Item spear = stash.Inventory.ItemList[0];
			SlotOf(stash, spear).gameObject.SendMessage("OnClick");
			GameObject paperdoll = UIInventoryManager.Instance.PaperdollRegion.gameObject;
			paperdoll.SendMessage("OnDrop", paperdoll);
			Assert.False(UIGlobalInventory.Instance.IsDraggingItem);
			Equipment equipment = GameState.PlayerCharacter.GetComponent<Equipment>();
			// The weapon goes into the currently selected weapon set, not a fixed set index.
			Assert.Same(spear, equipment.CurrentItems.GetWeaponInSlot(EquipmentSlot.PrimaryWeapon, equipment.CurrentItems.SelectedWeaponSet));
			Assert.Null(SlotOf(stash, spear));
		}

		/// <summary>
		/// Checks that dropping a consumable on the paperdoll uses it instead of equipping it.
		/// </summary>
		[Fact]
		public void DropOnPaperdollUsesTheDraggedDrink()
		{
			UIInventoryItemGrid stash = OpenInventory();
			ConsumableGameData drinkData = Data<ConsumableGameData>(new Guid("00000000-0000-4000-8000-000000009001"));
			GameState.PlayerCharacter.Inventory.StashInventory.AddItems(drinkData, 1);
			Consumable drink = (Consumable)stash.Inventory.ItemList[0];
			// The drink starts with two uses, so a single use leaves one.
			Assert.Equal(2, drink.UsesRemaining);
			SlotOf(stash, drink).gameObject.SendMessage("OnClick");
			GameObject paperdoll = UIInventoryManager.Instance.PaperdollRegion.gameObject;
			paperdoll.SendMessage("OnDrop", paperdoll);
			// Out of combat the drink is used on the character: one of its two uses is spent.
			Assert.Equal(1, ((Consumable)Assert.Single(stash.Inventory.ItemList)).UsesRemaining);
		}
	}
}
