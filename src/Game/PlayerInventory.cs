/*
 * Acts as the player's main inventory and routes items among inventories on the same GameObject: a
 * stash, a ship crew inventory, ship food and drink queues, and the active party members'
 * inventories. Adds pass through a set chain of category redirects, an optional prioritized
 * target, this inventory, the other party members and finally the stash, while removals and counts
 * also draw on the stash. It also holds the player's money, which is written and read as its own
 * versioned binary block after the base inventory data. The Log methods set a prioritized target
 * and a stashed flag that AddItem uses and resets.
 */
using System;
using System.Collections.Generic;
using System.Text;

using UnityEngine;
using UnityEngine.Serialization;

using Game.GameData;
using Game.UI;

using Newtonsoft.Json;
using Onyx;

namespace Game
{
	[Serializable]
	public class PlayerInventory : Inventory
	{
		public static readonly Guid TypeID = new Guid("6d359255-7a3e-4a23-b3c1-4d0791de881c");

		[TooltipAttribute("The amount of money the player will start a new game with.")]
		[SerializeField]
		[FormerlySerializedAs("StartingMoney")]
		private int m_startingMoney = 0;

		/// <summary>
		/// Version passed to the last Load call; it is not saved itself.
		/// </summary>
		[NonSerialized]
		private int m_loadVersion;

		#region Save Version Control

		/// <summary>
		/// The only version Load accepts; any other value throws.
		/// </summary>
		public const int SaveVersion = 1;

		public override Guid GetTypeID()
		{
			return TypeID;
		}

		public override int GetSaveVersion()
		{
			return SaveVersion;
		}

		#endregion

		public override void Save(System.IO.BinaryWriter writer)
		{
			// The base version goes ahead of the base data, and the money's version ahead of the
			// money, because LoadVersion1 reads them back in exactly this order; any change here
			// must be mirrored there.
			PersistentUtils.WriteInt(writer, base.GetSaveVersion());
			base.Save(writer);

			PersistentUtils.WriteInt(writer, m_persistentPlayerInventory.m_money.GetSaveVersion());
			m_persistentPlayerInventory.m_money.PreSave();
			m_persistentPlayerInventory.m_money.Save(writer);
		}

		public override void SaveJson(StringBuilder writer)
		{
			base.SaveJson(writer);

			// Unlike Save, no version numbers are written ahead of the base or money data here.
			m_persistentPlayerInventory.m_money.PreSave();
			m_persistentPlayerInventory.m_money.SaveJson(writer);
		}

		public override void Load(System.IO.BinaryReader reader, int version)
		{
			m_loadVersion = version;

			switch (m_loadVersion)
			{
				case SaveVersion:
					LoadVersion1(reader);
					break;
				default:
					throw new Exception("Invalid version number " + version + " passed into PlayerInventory.");
			}
		}

		public override void LoadJson(JsonTextReader jsonReader)
		{
		}

		private void LoadVersion1(System.IO.BinaryReader reader)
		{
			// Reads in the order Save writes: base version, base data, money version, money.
			int baseVersion = PersistentUtils.ReadInt(reader);
			base.Load(reader, baseVersion);

			int moneyVersion = PersistentUtils.ReadInt(reader);
			m_persistentPlayerInventory.m_money.Load(reader, moneyVersion);
		}

		private StashInventory m_stashInventory;

		private ShipCrewInventory m_shipCrewInventory;

		private ShipFoodQueueInventory m_shipFoodInventory;

		private ShipDrinkQueueInventory m_shipDrinkInventory;

		private Inventory m_prioritizedInventory;

		/// <summary>
		/// Set to true by AddItem when leftovers spill into the stash; the Log methods clear it
		/// first and pass it on to the item log.
		/// </summary>
		private bool m_Stashed;

		[Serializable]
		private class PersistentData
		{
			/// <summary>
			/// Skipped by default serialization; the money is persisted explicitly by Save and Load
			/// instead.
			/// </summary>
			[NonSerialized]
			public OnyxInt m_money = new OnyxInt();
		}

		[HideInInspector]
		private PersistentData m_persistentPlayerInventory = new PersistentData();

		private OnyxInt m_money
		{
			get
			{
				return m_persistentPlayerInventory.m_money;
			}
			set
			{
				m_persistentPlayerInventory.m_money = value;
			}
		}

		public OnyxInt Money
		{
			get
			{
				return m_money;
			}
			set
			{
				// No sound plays during loading; a lower value plays the remove-gold cue, a higher
				// one the receive-gold cue and an equal one nothing, so 50 to 30 plays RemoveGold.
				if (!GameState.IsLoading)
				{
					if (value < m_money)
						UIAudioManager.Instance.Play(UIAudioEventType.RemoveGold);
					else if (value > m_money)
						UIAudioManager.Instance.Play(UIAudioEventType.ReceiveGold);
				}

				m_money = value;
			}
		}

		public StashInventory StashInventory
		{
			get
			{
				// Created on first access with GetOrAddComponent on this GameObject and then
				// cached; the crew, food and drink getters below follow the same pattern.
				if (m_stashInventory == null)
				{
					m_stashInventory = ResourceManager.GetOrAddComponent<StashInventory>(this.gameObject);
				}
				return m_stashInventory;
			}
		}

		public ShipCrewInventory CrewInventory
		{
			get
			{
				if (m_shipCrewInventory == null)
				{
					m_shipCrewInventory = ResourceManager.GetOrAddComponent<ShipCrewInventory>(this.gameObject);
				}

				return m_shipCrewInventory;
			}
		}

		public ShipFoodQueueInventory ShipFoodInventory
		{
			get
			{
				if (m_shipFoodInventory == null)
				{
					m_shipFoodInventory = ResourceManager.GetOrAddComponent<ShipFoodQueueInventory>(this.gameObject);
				}

				return m_shipFoodInventory;
			}
		}

		public ShipDrinkQueueInventory ShipDrinkInventory
		{
			get
			{
				if (m_shipDrinkInventory == null)
				{
					m_shipDrinkInventory = ResourceManager.GetOrAddComponent<ShipDrinkQueueInventory>(this.gameObject);
				}

				return m_shipDrinkInventory;
			}
		}

		protected override void InitializeDefaultValues()
		{
			// Assigns through the Money setter, so its gold sound rules apply here as well.
			Money = m_startingMoney;
		}

		protected override void OnyxAwake()
		{
			ShipUpgradeInventory upgradeInventory = GetComponent<ShipUpgradeInventory>();

			if (upgradeInventory != null)
			{
				// Stash any loaded ship upgrades
				for (int i = (upgradeInventory.ItemList.Count - 1); i >= 0; --i)
				{
					// Each upgrade goes through this class's AddItem, which routes ship upgrades
					// to the stash; walking the list from the end keeps the indices still to be
					// visited valid as items are removed.
					AddItem(upgradeInventory.RemoveItem(upgradeInventory.ItemList[i]));
				}
				// The upgrade component is removed once emptied, before base.OnyxAwake runs.
				ResourceManager.DestroyComponent(upgradeInventory);
			}

			base.OnyxAwake();
		}

		public Item AddItemsAndLog(Game.GameData.ItemGameData newItem, OnyxInt addCount, GameObject targetInventory)
		{
			// Flags the crafting UI to rebuild its cached data, since inventory contents are about
			// to change.
			UISingletonHudWindow<UICraftingManager>.Instance.NeedsRecache = true;
			m_Stashed = false;

			// The target is used by AddItem, which clears it again afterwards; a target that is
			// this inventory is dropped, because AddItem tries this inventory anyway.
			m_prioritizedInventory = null;
			if (targetInventory != null)
			{
				m_prioritizedInventory = targetInventory.GetComponent<Inventory>();
				if (m_prioritizedInventory == this)
				{
					m_prioritizedInventory = null;
				}
			}
			
			Item remainderItem = AddItems(newItem, addCount);
			// The logged count is what actually went in: adding 10 with a remainder of 3 logs 7.
			OnyxInt numAdded = addCount;
			if (remainderItem != null)
			{
				numAdded = numAdded - remainderItem.StackSize;
			}
			// m_Stashed was set by AddItem if any part overflowed into the stash.
			Scripts.LogItemGet(newItem, numAdded, m_Stashed);

			return remainderItem;
		}

		public void AddItemAndLog(Item newItem, GameObject targetInventory)
		{
			UISingletonHudWindow<UICraftingManager>.Instance.NeedsRecache = true;
			m_Stashed = false;

			m_prioritizedInventory = null;
			if (targetInventory != null)
			{
				m_prioritizedInventory = targetInventory.GetComponent<Inventory>();
				if (m_prioritizedInventory == this)
				{
					m_prioritizedInventory = null;
				}
			}

			Item remainderItem = AddItem(newItem);

			OnyxInt numAdded = newItem.StackSize;
			if (remainderItem != null)
			{
				numAdded = numAdded - remainderItem.StackSize;
			}

			Scripts.LogItemGet(newItem.ItemData, numAdded, m_Stashed);

			// Whatever fit nowhere, not even in the stash, is destroyed after the warning, so
			// callers never get a remainder back.
			if (remainderItem != null)
			{
				Debug.LogWarning("Tried to give '" + remainderItem + "' to the player but it did not fit.", this);
				remainderItem.Destroy();
				remainderItem = null;
			}
		}

		public override Item AddItem(Item newItem, int forceSlot, StackBehavior stackBehavior)
		{
			if (newItem == null)
			{
				return null;
			}
			// An empty or negative stack is destroyed and treated as fully added.
			if (newItem.StackSize <= 0)
			{
				newItem.Destroy();
				return null;
			}

			UISingletonHudWindow<UICraftingManager>.Instance.NeedsRecache = true;

			// These categories go to the stash first; any part the stash rejects carries on
			// through the chain below.
			if (newItem.ItemData.IsCurrency
				|| newItem.ItemData.IsQuestItem
				|| Inventory.IsRedirectIngredient(newItem.ItemData)
				|| newItem.ItemData.IsOfType(ItemType.Food)
				|| newItem.ItemData.IsOfType(ItemType.Drink)
				|| newItem.ItemData.IsOfType(ItemType.ShipSupply)
				|| newItem.ItemData.IsOfType(ItemType.ShipUpgrade)
				|| newItem.ItemData.IsOfType(ItemType.Ship)
				)
			{
				newItem = StashInventory.AddItem(newItem, -1, stackBehavior);
			}

			else if (newItem.ItemData.IsOfType(ItemType.ShipCrew))
			{
				// Try to equip immediately
				ShipCrewMember crewItem = newItem as ShipCrewMember;
				// Crew are equipped straight into an empty slot of the active ship when possible;
				// on success the item is fully used up and nothing below runs.
				ShipConfiguration ship = ShipManager.Instance.GetActivePlayerShip();
				if (crewItem != null && ship != null && ship.CrewLayout.TryEquipCrewInEmpty(crewItem))
				{
					// Filling the last crew slot forces the related achievement stat to 1.
					if (AchievementTracker.Instance && ship.CrewLayout.AreAllCrewSlotsFilled())
					{
						AchievementTracker.Instance.ForceSetTrackedStat(TrackedAchievementStat.AssignedCrewToAllSlotsOfAShip, 1);
					}

					// Notify that object is obtained
					CallObtainedScripts(crewItem);
					return null;
				}

				else
				{
					// Crew that cannot be equipped go to the crew inventory, and any rest carries
					// on below.
					newItem = CrewInventory.AddItem(newItem, -1, stackBehavior);
				}
			}

			// Mute inventory voice cues while distributing the item.
			BaseInventory.m_EnableInventoryVoiceCues = false;

			// The prioritized target set by the Log methods gets first claim on what remains,
			// before this inventory.
			if (m_prioritizedInventory != null)
			{
				newItem = m_prioritizedInventory.AddItem(newItem, -1, stackBehavior);
			}

			newItem = base.AddItem(newItem, forceSlot, stackBehavior);

			// Give the remainder to other party members
			IList<PartyMember> partyMembers = PartyManager.Instance.GetActivePrimaryPartyMembers();
			for (int i = 0; i < partyMembers.Count; ++i)
			{
				if (newItem == null) { break; }
				PartyMember member = partyMembers[i];

				Inventory memberInv = member.GetComponent<Inventory>();
				// Skips player inventories and the prioritized target, which was already tried;
				// the loop ends early once nothing remains.
				if (!(memberInv is PlayerInventory) && memberInv != null && memberInv != m_prioritizedInventory)
				{
					newItem = memberInv.AddItem(newItem, -1, stackBehavior);
				}
			}

			if (newItem != null)
			{
				// Leftovers trigger an inventory-full chatter from the prioritized target if there
				// is one, otherwise from the player, and then spill into the stash.
				if (m_prioritizedInventory != null)
				{
					ChatterManager.Instance.StartSoundSetChatter(ChatterEventType.InventoryFull, m_prioritizedInventory.gameObject);
				}

				else
				{
					ChatterManager.Instance.StartSoundSetChatter(ChatterEventType.InventoryFull, this.gameObject);
				}

				// Inventory spills into the stash
				newItem = StashInventory.AddItem(newItem, -1, stackBehavior);
				m_Stashed = true;
			}

			// Unmute again.
			BaseInventory.m_EnableInventoryVoiceCues = true;

			// Reset this value to make sure it's not used incorrectly.
			m_prioritizedInventory = null;

			// Returns only what even the stash could not take, or null.
			return newItem;
		}

		public override Item RemoveItems(ItemGameData itemData, OnyxInt quantity)
		{
			if (itemData == null || quantity <= 0) // Return if there is no item data or nothing to remove.
			{
				return null;
			}

			UISingletonHudWindow<UICraftingManager>.Instance.NeedsRecache = true;

			// Own stacks are drained first and only the shortfall comes from the stash: asking for
			// 5 with 3 here takes 3, then 2 from the stash, merged into one stack of 5.
			Item removedItem = base.RemoveItems(itemData, quantity);
			quantity -= removedItem == null ? 0 : (int)removedItem.StackSize;

			Item stashItem = StashInventory.RemoveItems(itemData, quantity);
			quantity -= stashItem == null ? 0 : (int)stashItem.StackSize;

			bool mergesSuccessful = Item.MergeStacks(ref removedItem, stashItem);
			// If the two stacks cannot be merged, the stash part is put back and only the first
			// part is returned.
			if (!mergesSuccessful)
			{
				Debug.LogError("RemoveItem: merging stacks failed. Items are being replaced.");
				quantity += stashItem.StackSize;
				StashInventory.AddItem(stashItem);
			}

			return removedItem;
		}

		public override Item RemoveItem(Item item, OnyxInt quantity)
		{
			if (item == null)
			{
				return null;
			}
			if (item.StackSize <= 0)
			{
				item.Destroy();
				return null;
			}

			UISingletonHudWindow<UICraftingManager>.Instance.NeedsRecache = true;
			

			// Same order as RemoveItems: this inventory first, then the stash for the remaining
			// quantity.
			Item removedItem = base.RemoveItem(item, quantity);
			quantity -= removedItem == null ? 0 : (int)removedItem.StackSize;

			Item stashItem = StashInventory.RemoveItem(item, quantity);
			quantity -= stashItem == null ? 0 : (int)stashItem.StackSize;

			bool mergesSuccessful = Item.MergeStacks(ref removedItem, stashItem);
			if (!mergesSuccessful)
			{
				Debug.LogError("RemoveItem: merging stacks failed. Items are being replaced.");
				quantity += stashItem.StackSize;
				StashInventory.AddItem(stashItem);
			}
			
			return removedItem;
		}

		public override bool CanAddItem(Item item, bool isSwap = false)
		{
			// A null item counts as addable.
			if (item == null || item == null)
				return true;
			
			// Mirrors AddItem's category routing, except that ship items are not redirected here
			// and crew are checked against the crew inventory only, without trying to equip them.
			if (item.ItemData.IsCurrency
				|| item.ItemData.IsQuestItem
				|| Inventory.IsRedirectIngredient(item.ItemData)
				|| item.ItemData.IsOfType(ItemType.Food)
				|| item.ItemData.IsOfType(ItemType.Drink)
				|| item.ItemData.IsOfType(ItemType.ShipSupply)
				|| item.ItemData.IsOfType(ItemType.ShipUpgrade)
				)
			{
				return StashInventory.CanAddItem(item);
			}
			else if (item.ItemData.IsOfType(ItemType.ShipCrew))
			{
				return CrewInventory.CanAddItem(item);
			}

			// First check the player
			if (base.CanAddItem(item, isSwap))
			{
				return true;
			}

			// Then check the other party members
			IList<PartyMember> party = PartyManager.Instance.GetActivePrimaryPartyMembers();
			for (int i = 0; i < party.Count; ++i)
			{
				PartyMember member = party[i];
				if (member)
				{
					Inventory memberInv = member.GetComponent<Inventory>();
					// Room in any single party member's inventory is enough.
					if (!(memberInv is PlayerInventory) && memberInv.CanAddItem(item))
					{
						return true;
					}
				}
			}

			// if there's room in the stash we can take it
			return StashInventory.CanAddItem(item);
		}

		public override OnyxInt GetItemCount(ItemGameData itemType)
		{
			if (itemType == null)
			{
				return 0;
			}
			// Counts this inventory plus the stash; other party members' inventories are not
			// included.
			OnyxInt itemCount = base.GetItemCount(itemType);

			if (StashInventory)
			{
				itemCount += StashInventory.GetItemCount(itemType);
			}

			return itemCount;
		}
	}
}
