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
	/// A container of item stacks on a game object. Each item keeps its slot in UiSlot; stacks of
	/// the same item merge up to the item's MaxStackSize (without limit when InfiniteStacking), and
	/// AddItem hands back whatever did not fit.
	/// </summary>
	[Serializable]
	public class BaseInventory : OnyxBehavior, IPersistentData, IPersistentDataJson, IItemContainer, IEnumerable<Item>
	{
		public static readonly Guid TypeID = new Guid("0b6f4c1e-8d2a-4f37-9a55-3e1c7b9d2f60");
		public const int SaveVersion = 1;

		/// <summary>
		/// Cleared while an item is shared out over several inventories, so that only the final
		/// result is voiced.
		/// </summary>
		public static bool m_EnableInventoryVoiceCues = true;

		[Tooltip("The number of item slots in this inventory.")]
		public int MaxItems = 16;

		[Tooltip("Items this inventory holds when a new game starts.")]
		public InspectorItem[] StartingItems = new InspectorItem[0];

		/// <summary>
		/// Raised after any item is added to, removed from or changed in this inventory.
		/// </summary>
		public readonly OnyxEvent<BaseInventory> OnChanged = new OnyxEvent<BaseInventory>();

		[NonSerialized]
		private int m_loadVersion;

		[Serializable]
		private class PersistentData
		{
			[NonSerialized]
			public List<Item> ItemList = new List<Item>();
		}

		[HideInInspector]
		private PersistentData m_persistentInventory = new PersistentData();

		public List<Item> ItemList
		{
			get { return m_persistentInventory.ItemList; }
		}

		public virtual bool InfiniteStacking
		{
			get { return false; }
		}

		public virtual OnyxInt GetMaxItems()
		{
			return MaxItems;
		}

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
		/// Writes the item count, then for each item its save version, its type and its data.
		/// </summary>
		public virtual void Save(BinaryWriter writer)
		{
			PersistentUtils.WriteInt(writer, ItemList.Count);
			for (int i = 0; i < ItemList.Count; ++i)
			{
				Item item = ItemList[i];
				PersistentUtils.WriteInt(writer, item.GetSaveVersion());
				PersistentUtils.WriteGuid(writer, item.GetTypeID());
				item.PreSave();
				item.Save(writer);
			}
		}

		public virtual void SaveJson(StringBuilder writer)
		{
			PersistentUtils.WriteJsonArrayBegin(writer, "ItemList");
			for (int i = 0; i < ItemList.Count; ++i)
			{
				if (i != 0)
				{
					PersistentUtils.WriteJsonComma(writer);
				}
				PersistentUtils.WriteJsonObjectBegin(writer);
				PersistentUtils.WriteJsonGuid(writer, "Type", ItemList[i].GetTypeID());
				PersistentUtils.WriteJsonComma(writer);
				ItemList[i].PreSave();
				ItemList[i].SaveJson(writer);
				PersistentUtils.WriteJsonObjectEnd(writer);
			}
			PersistentUtils.WriteJsonArrayEnd(writer);
		}

		public virtual void Load(BinaryReader reader, int version)
		{
			m_loadVersion = version;
			SaveLoadManager.RegisterIPersistentDataObjectLoaded(this, version);
			switch (m_loadVersion)
			{
				case SaveVersion:
					LoadVersion1(reader);
					break;
				default:
					throw new Exception("Invalid version number " + version + " passed into BaseInventory.");
			}
		}

		public virtual void LoadJson(JsonTextReader jsonReader)
		{
		}

		private void LoadVersion1(BinaryReader reader)
		{
			// The loaded items replace whatever the inventory started with.
			for (int i = 0; i < ItemList.Count; ++i)
			{
				ItemList[i].StoredInventory = null;
				ItemList[i].Destroy();
			}
			ItemList.Clear();

			int count = PersistentUtils.ReadInt(reader);
			for (int i = 0; i < count; ++i)
			{
				int itemVersion = PersistentUtils.ReadInt(reader);
				Type itemType = SaveLoadManager.GetObjectTypeForIPersistentGuid(PersistentUtils.ReadGuid(reader));
				Item item = Activator.CreateInstance(itemType) as Item;
				item.Load(reader, itemVersion);
				item.StoredInventory = this;
				item.Location = Item.ItemLocation.Stored;
				ItemList.Add(item);
			}
			OnChanged.Trigger(this);
		}
		#endregion

		protected override void InitializeDefaultValues()
		{
			base.InitializeDefaultValues();

			if (StartingItems == null)
			{
				return;
			}
			for (int i = 0; i < StartingItems.Length; ++i)
			{
				InspectorItem startingItem = StartingItems[i];
				if (startingItem != null && !startingItem.IsEmpty)
				{
					Item remainder = AddItems(startingItem.Item.Data, startingItem.StackSize);
					if (remainder != null)
					{
						remainder.Destroy();
					}
				}
			}
		}

		#region Adding
		public Item AddItem(Item newItem)
		{
			return AddItem(newItem, -1, StackBehavior.Stack);
		}

		public Item AddItem(Item newItem, int forceSlot)
		{
			return AddItem(newItem, forceSlot, StackBehavior.Stack);
		}

		/// <summary>
		/// Merges the item into matching stacks (unless told not to), then puts the rest into free
		/// slots, the first one into forceSlot when that slot is free. Returns what did not fit, or
		/// null when all of it was taken.
		/// </summary>
		public virtual Item AddItem(Item newItem, int forceSlot, StackBehavior stackBehavior)
		{
			if (newItem == null)
			{
				return null;
			}
			if (newItem.StackSize <= 0)
			{
				newItem.Destroy();
				return null;
			}
			// An item restacked into the inventory that holds it (a used consumable) stays in its slot.
			if (ItemList.Contains(newItem))
			{
				return null;
			}

			if (stackBehavior == StackBehavior.Stack)
			{
				for (int i = 0; i < ItemList.Count && newItem.StackSize > 0; ++i)
				{
					Item existing = ItemList[i];
					if (existing == newItem || !Item.ItemsCanStack(existing, newItem))
					{
						continue;
					}
					OnyxInt room = GetStackLimit(existing) - existing.StackSize;
					if (room <= 0)
					{
						continue;
					}
					OnyxInt moved = OnyxInt.Min(room, newItem.StackSize);
					newItem.StackSize -= moved;
					existing.StackSize += moved;
				}
				if (newItem.StackSize <= 0)
				{
					newItem.Destroy();
					return null;
				}
			}

			while (newItem != null && ItemList.Count < GetMaxItems())
			{
				OnyxInt limit = GetStackLimit(newItem);
				Item placed = newItem;
				if (newItem.StackSize > limit)
				{
					placed = newItem.SplitStack(limit);
				}
				else
				{
					newItem = null;
				}
				int slot = (forceSlot >= 0 && GetItemInSlot(forceSlot) == null) ? forceSlot : GetFirstFreeSlot();
				forceSlot = -1;
				PutItem(placed, slot);
			}

			return newItem;
		}

		/// <summary>
		/// Allocates the item from its data and adds the quantity. Returns what did not fit.
		/// </summary>
		public Item AddItems(ItemGameData itemData, OnyxInt quantity)
		{
			if (DataObject.IsNullOrEmpty(itemData) || quantity <= 0)
			{
				return null;
			}
			Item item = ItemManager.Allocate(itemData);
			if (item == null)
			{
				return null;
			}
			item.StackSize = quantity;
			return AddItem(item);
		}

		public void AddItemsDiscardLeftovers(ItemGameData itemData, OnyxInt quantity)
		{
			Item remainder = AddItems(itemData, quantity);
			if (remainder != null)
			{
				remainder.Destroy();
			}
		}

		/// <summary>
		/// True when the whole stack would fit. A swap frees the slot of the item it replaces, so
		/// one more slot counts as free.
		/// </summary>
		public virtual bool CanAddItem(Item item, bool isSwap = false)
		{
			if (item == null)
			{
				return true;
			}

			OnyxInt remaining = item.StackSize;
			for (int i = 0; i < ItemList.Count && remaining > 0; ++i)
			{
				Item existing = ItemList[i];
				if (existing != item && Item.ItemsCanStack(existing, item))
				{
					remaining -= OnyxInt.Max(0, GetStackLimit(existing) - existing.StackSize);
				}
			}
			if (remaining <= 0)
			{
				return true;
			}

			OnyxInt freeSlots = GetFreeSpace();
			if (isSwap)
			{
				freeSlots += 1;
			}
			if (freeSlots <= 0)
			{
				return false;
			}
			OnyxInt limit = GetStackLimit(item);
			if (limit.IsPositiveInfinity || freeSlots.IsPositiveInfinity)
			{
				return true;
			}
			return remaining <= freeSlots * limit;
		}
		#endregion

		#region Removing
		public Item RemoveItem(Item item)
		{
			if (item == null)
			{
				return null;
			}
			return RemoveItem(item, item.StackSize);
		}

		/// <summary>
		/// Takes up to quantity units of this item out, from the instance itself first and then from
		/// other stacks of the same item. Returns what was taken as one stack, or null.
		/// </summary>
		public virtual Item RemoveItem(Item item, OnyxInt quantity)
		{
			if (item == null || quantity <= 0)
			{
				return null;
			}

			Item removed = null;
			if (ItemList.Contains(item))
			{
				removed = TakeFromStack(item, ref quantity);
			}
			for (int i = ItemList.Count - 1; i >= 0 && quantity > 0; --i)
			{
				Item existing = ItemList[i];
				if (Item.ItemsCanStack(existing, item))
				{
					Item.MergeStacks(ref removed, TakeFromStack(existing, ref quantity));
				}
			}
			return removed;
		}

		/// <summary>
		/// Takes up to quantity units of the item data out of this inventory. Returns them as one
		/// stack, or null.
		/// </summary>
		public virtual Item RemoveItems(ItemGameData itemData, OnyxInt quantity)
		{
			if (itemData == null || quantity <= 0)
			{
				return null;
			}

			Item removed = null;
			for (int i = ItemList.Count - 1; i >= 0 && quantity > 0; --i)
			{
				Item existing = ItemList[i];
				if (existing.ItemData == itemData)
				{
					Item taken = TakeFromStack(existing, ref quantity);
					if (!Item.MergeStacks(ref removed, taken))
					{
						// Stacks of the same data that differ in their unique data stay apart; the
						// later one goes back.
						quantity += taken.StackSize;
						PutItem(taken, GetFirstFreeSlot());
						break;
					}
				}
			}
			return removed;
		}

		/// <summary>
		/// Destroys up to quantity units of the item data and returns how many of them were not
		/// found here, so the rest can be passed on to the next inventory.
		/// </summary>
		public OnyxInt DestroyItems(ItemGameData itemData, OnyxInt quantity)
		{
			Item removed = RemoveItems(itemData, quantity);
			if (removed == null)
			{
				return quantity;
			}
			OnyxInt remaining = quantity - removed.StackSize;
			removed.Destroy();
			return remaining;
		}

		public void DestroyItem(Item item)
		{
			if (item == null)
			{
				return;
			}
			if (ItemList.Remove(item))
			{
				item.StoredInventory = null;
				NotifyItemRemoved(item, item.Original);
			}
			item.Destroy();
		}

		/// <summary>
		/// Puts newItem into currentItem's slot and returns currentItem. A null newItem just takes
		/// currentItem out. When currentItem is not here, newItem is returned unplaced.
		/// </summary>
		public Item ReplaceItem(Item currentItem, Item newItem)
		{
			int index = ItemList.IndexOf(currentItem);
			if (index < 0)
			{
				return newItem;
			}

			currentItem.StoredInventory = null;
			if (newItem == null)
			{
				ItemList.RemoveAt(index);
			}
			else
			{
				newItem.UiSlot = currentItem.UiSlot;
				newItem.StoredInventory = this;
				newItem.Location = Item.ItemLocation.Stored;
				ItemList[index] = newItem;
			}
			OnChanged.Trigger(this);
			return currentItem;
		}
		#endregion

		#region Queries
		public GameObject GetGameObject()
		{
			return gameObject;
		}

		public virtual OnyxInt GetItemCount(ItemGameData itemData)
		{
			OnyxInt count = 0;
			if (itemData == null)
			{
				return count;
			}
			for (int i = 0; i < ItemList.Count; ++i)
			{
				if (ItemList[i].ItemData == itemData)
				{
					count += ItemList[i].StackSize;
				}
			}
			return count;
		}

		/// <summary>
		/// The number of units of all items held.
		/// </summary>
		public OnyxInt GetItemCount()
		{
			OnyxInt count = 0;
			for (int i = 0; i < ItemList.Count; ++i)
			{
				count += ItemList[i].StackSize;
			}
			return count;
		}

		public bool Contains(Item item)
		{
			return ItemList.Contains(item);
		}

		/// <summary>
		/// True when some item held passes the test.
		/// </summary>
		public bool Contains(Predicate<Item> match)
		{
			return ItemList.Exists(match);
		}

		/// <summary>
		/// The items, taken as a list first so they can be moved out while the caller walks them.
		/// </summary>
		public IEnumerator<Item> GetEnumerator()
		{
			return new List<Item>(ItemList).GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		/// <summary>
		/// The number of empty slots.
		/// </summary>
		public OnyxInt GetFreeSpace()
		{
			OnyxInt maxItems = GetMaxItems();
			if (maxItems.IsPositiveInfinity)
			{
				return maxItems;
			}
			return OnyxInt.Max(0, maxItems - ItemList.Count);
		}

		public Item GetItemInSlot(int slot)
		{
			for (int i = 0; i < ItemList.Count; ++i)
			{
				if (ItemList[i].UiSlot == slot)
				{
					return ItemList[i];
				}
			}
			return null;
		}

		/// <summary>
		/// The slot the item had here when that slot is still free (or still holds it), otherwise
		/// the first free slot.
		/// </summary>
		public int GetUiSlotFor(Item item)
		{
			if (item != null && item.UiSlot >= 0)
			{
				Item occupant = GetItemInSlot(item.UiSlot);
				if (occupant == null || occupant == item)
				{
					return item.UiSlot;
				}
			}
			return GetFirstFreeSlot();
		}

		public int GetFirstFreeSlot()
		{
			int slot = 0;
			while (GetItemInSlot(slot) != null)
			{
				++slot;
			}
			return slot;
		}

		public void MarkItemsAsSeen()
		{
			for (int i = 0; i < ItemList.Count; ++i)
			{
				ItemList[i].HasSeen = true;
			}
		}

		public void MarkItemsAsSeen(List<ItemFilter> types)
		{
			for (int i = 0; i < ItemList.Count; ++i)
			{
				if (types.Contains(ItemList[i].ItemData.FilterType))
				{
					ItemList[i].HasSeen = true;
				}
			}
		}
		#endregion

		#region Notifications
		public void NotifyItemAdded(Item item)
		{
			OnChanged.Trigger(this);
			CallObtainedScripts(item);
		}

		public void NotifyItemRemoved(Item item, bool original)
		{
			OnChanged.Trigger(this);
			if (PartyManager.Instance != null && PartyManager.Instance.IsActivePartyMember(gameObject))
			{
				PartyManager.Instance.NotifyPartyLostItem(item);
			}
		}

		/// <summary>
		/// Tells the party that it obtained the item when this inventory belongs to an active party
		/// member.
		/// </summary>
		protected void CallObtainedScripts(Item item)
		{
			if (PartyManager.Instance != null && PartyManager.Instance.IsActivePartyMember(gameObject))
			{
				PartyManager.Instance.NotifyPartyAcquiredItem(item);
			}
		}
		#endregion

		private OnyxInt GetStackLimit(Item item)
		{
			if (InfiniteStacking)
			{
				return OnyxInt.PositiveInfinity;
			}
			return Mathf.Max(1, item.MaxStackSize);
		}

		/// <summary>
		/// Takes up to quantity units from a stack here: the whole stack leaves the inventory, or a
		/// split of it is returned. quantity is lowered by what was taken.
		/// </summary>
		private Item TakeFromStack(Item stack, ref OnyxInt quantity)
		{
			Item taken;
			if (quantity >= stack.StackSize)
			{
				ItemList.Remove(stack);
				stack.StoredInventory = null;
				stack.Location = Item.ItemLocation.None;
				NotifyItemRemoved(stack, stack.Original);
				taken = stack;
			}
			else
			{
				taken = stack.SplitStack(quantity);
			}
			quantity -= taken.StackSize;
			return taken;
		}

		private void PutItem(Item item, int slot)
		{
			item.StoredInventory = this;
			item.UiSlot = slot;
			item.Location = Item.ItemLocation.Stored;
			ItemList.Add(item);
			NotifyItemAdded(item);
		}
	}
}
