using System.Collections.Generic;
using UnityEngine;

namespace Game.UI
{
	/// <summary>
	/// The loot window: the items of the opened container in a grid, from which the party takes
	/// single items (by dragging) or everything at once (TakeAll).
	/// </summary>
	public class UILootManager : UISingletonHudWindow<UILootManager>
	{
		[Tooltip("The grid that shows the container's items.")]
		public UIInventoryItemGrid LootGrid;

		public BaseInventory LootInventory { get; private set; }

		/// <summary>
		/// Moves every item of the container into the target inventory; what does not fit stays.
		/// </summary>
		public void TakeAll(BaseInventory target)
		{
			MoveAll(LootInventory, target);
			if (LootGrid != null)
			{
				LootGrid.Reload();
			}
		}

		/// <summary>
		/// Moves the items of one inventory into another, putting back what does not fit.
		/// </summary>
		public static void MoveAll(BaseInventory source, BaseInventory target)
		{
			if (source == null || target == null || source == target)
			{
				return;
			}
			List<Item> items = new List<Item>(source.ItemList);
			for (int i = 0; i < items.Count; i++)
			{
				Item removed = source.RemoveItem(items[i]);
				if (removed == null)
				{
					continue;
				}
				Item leftover = target.AddItem(removed);
				if (leftover != null)
				{
					source.AddItem(leftover);
				}
			}
		}

		protected override bool Hide(bool forced)
		{
			LootInventory = null;
			if (LootGrid != null)
			{
				LootGrid.LoadInventory(null);
			}
			return base.Hide(forced);
		}
	}
}
