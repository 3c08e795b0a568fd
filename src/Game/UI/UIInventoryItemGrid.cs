using System;
using System.Collections.Generic;
using Onyx;

namespace Game.UI
{
	/// <summary>
	/// A page of item slots that shows an inventory: the items that pass InclusionFilter, ordered
	/// by SortComparison (or by their inventory slot), one per slot, a page at a time. Items
	/// dropped here are added to the inventory and items taken out are removed from it.
	/// </summary>
	public class UIInventoryItemGrid : UIInventoryItemZone
	{
		public delegate void GridReloaded(UIInventoryItemGrid grid);

		/// <summary>
		/// Called after every reload, with the grid.
		/// </summary>
		public GridReloaded OnPostReload;

		/// <summary>
		/// Which items of the inventory are shown; null shows all.
		/// </summary>
		public Func<Item, bool> InclusionFilter;

		/// <summary>
		/// The order of the shown items; null keeps their inventory slot order.
		/// </summary>
		public Comparison<Item> SortComparison;

		private BaseInventory m_inventory;

		private int m_currentPage;

		private int m_pageCount = 1;

		private readonly List<Item> m_shownItems = new List<Item>();

		public BaseInventory Inventory
		{
			get
			{
				return m_inventory;
			}
		}

		/// <summary>
		/// The page shown, counted from 0.
		/// </summary>
		public int CurrentPage
		{
			get
			{
				return m_currentPage;
			}
			set
			{
				m_currentPage = System.Math.Max(0, System.Math.Min(value, m_pageCount - 1));
				Reload();
			}
		}

		public int PageCount
		{
			get
			{
				return m_pageCount;
			}
		}

		public override bool InfiniteStacking
		{
			get
			{
				return m_inventory != null && m_inventory.InfiniteStacking;
			}
		}

		public override bool IsInventoryOfType<T>()
		{
			return m_inventory is T;
		}

		protected override void OnyxDestroy()
		{
			if (m_inventory != null)
			{
				m_inventory.OnChanged.Unsubscribe(OnInventoryChanged);
			}
			base.OnyxDestroy();
		}

		/// <summary>
		/// Shows the inventory (null empties the grid) and follows its changes.
		/// </summary>
		public void LoadInventory(BaseInventory inventory)
		{
			if (m_inventory != inventory)
			{
				if (m_inventory != null)
				{
					m_inventory.OnChanged.Unsubscribe(OnInventoryChanged);
				}
				m_inventory = inventory;
				if (m_inventory != null)
				{
					m_inventory.OnChanged.Subscribe(OnInventoryChanged);
					OwnerObject = m_inventory.gameObject;
				}
				else
				{
					OwnerObject = null;
				}
			}
			Reload();
		}

		private void OnInventoryChanged(BaseInventory inventory)
		{
			Reload();
		}

		public override void Reload()
		{
			m_shownItems.Clear();
			if (m_inventory != null)
			{
				foreach (Item item in m_inventory)
				{
					if (item != null && (InclusionFilter == null || InclusionFilter(item)))
					{
						m_shownItems.Add(item);
					}
				}
				m_shownItems.Sort(SortComparison ?? Item.CompareUiSlot);
			}

			int slotsPerPage = m_children.Count;
			m_pageCount = (slotsPerPage == 0) ? 1 : System.Math.Max(1, (m_shownItems.Count + slotsPerPage - 1) / slotsPerPage);
			m_currentPage = System.Math.Min(m_currentPage, m_pageCount - 1);

			int first = m_currentPage * slotsPerPage;
			for (int i = 0; i < m_children.Count; i++)
			{
				UIInventoryGridItem slot = m_children[i] as UIInventoryGridItem;
				if (slot == null)
				{
					continue;
				}
				slot.SlotIndex = first + i;
				slot.SetItem((first + i < m_shownItems.Count) ? m_shownItems[first + i] : null);
			}

			if (OnPostReload != null)
			{
				OnPostReload(this);
			}
		}

		protected override Item RemoveItemImpl(Item item, UIInventoryBaseGridItem where)
		{
			if (m_inventory == null || item == null)
			{
				return null;
			}
			Item removed = m_inventory.RemoveItem(item);
			Reload();
			return removed;
		}

		protected override bool CanAddItemImpl(Item item, UIInventoryGridItem where)
		{
			return m_inventory != null && item != null && m_inventory.CanAddItem(item, where != null && !where.IsEmpty);
		}

		protected override Item AddItemImpl(Item item, UIInventoryGridItem where)
		{
			if (m_inventory == null)
			{
				return item;
			}
			Item leftover = m_inventory.AddItem(item);
			Reload();
			return leftover;
		}
	}
}
