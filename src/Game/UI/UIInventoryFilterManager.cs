using System.Collections.Generic;
using Game.GameData;
using Onyx;

namespace Game.UI
{
	/// <summary>
	/// The item category filter of the inventory screens. While no category is picked every item
	/// is accepted; otherwise only items of a picked category are (the others show dimmed).
	/// </summary>
	public static class UIInventoryFilterManager
	{
		private static ItemFilter s_filter = ItemFilter.None;

		/// <summary>
		/// Triggered whenever the picked categories change.
		/// </summary>
		public static readonly OnyxEvent OnFilterChanged = new OnyxEvent();

		public static bool Accepts(Item item)
		{
			if (s_filter == ItemFilter.None)
			{
				return true;
			}
			return item != null && item.ItemData != null && (item.ItemData.FilterType & s_filter) != ItemFilter.None;
		}

		/// <summary>
		/// Picks the category when it was not picked and drops it when it was.
		/// </summary>
		public static void ToggleFilter(ItemFilter filter)
		{
			s_filter ^= filter;
			OnFilterChanged.Trigger();
		}

		public static void SetFilter(ItemFilter filter)
		{
			s_filter = filter;
			OnFilterChanged.Trigger();
		}

		public static void ClearFilters()
		{
			s_filter = ItemFilter.None;
			OnFilterChanged.Trigger();
		}
	}
}
