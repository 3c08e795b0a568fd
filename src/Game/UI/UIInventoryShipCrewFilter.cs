using Game.GameData;
using Onyx;

namespace Game.UI
{
	/// <summary>
	/// The crew job the ship management screens are filtered on. While a job is picked, crew
	/// icons show each crew member's rank in that job; 0 means no job is picked.
	/// </summary>
	public static class UIInventoryShipCrewFilter
	{
		private static ShipCrewJobType s_currentFilter;

		/// <summary>
		/// Called with the new job whenever the filter changes.
		/// </summary>
		public static readonly OnyxEvent<ShipCrewJobType> OnCurrentFilterChanged = new OnyxEvent<ShipCrewJobType>();

		public static ShipCrewJobType CurrentFilter
		{
			get
			{
				return s_currentFilter;
			}
			set
			{
				if (s_currentFilter != value)
				{
					s_currentFilter = value;
					OnCurrentFilterChanged.Trigger(value);
				}
			}
		}

		public static void ClearFilter()
		{
			CurrentFilter = default(ShipCrewJobType);
		}
	}
}
