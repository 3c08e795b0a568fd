using UnityEngine;

namespace Game.UI
{
	/// <summary>
	/// The window shown after a won ship duel: the spoils taken from the beaten ship, which the
	/// party takes by dragging or all at once (TakeAll).
	/// </summary>
	public class UIShipDuelResultsManager : UISingletonHudWindow<UIShipDuelResultsManager>
	{
		[Tooltip("The grid that shows the spoils.")]
		public UIInventoryItemGrid SpoilsGrid;

		public BaseInventory Spoils { get; private set; }

		public bool ShowResults(BaseInventory spoils)
		{
			Spoils = spoils;
			if (SpoilsGrid != null)
			{
				SpoilsGrid.LoadInventory(spoils);
			}
			return ShowWindow();
		}

		/// <summary>
		/// Moves all the spoils into the target inventory; what does not fit stays.
		/// </summary>
		public void TakeAll(BaseInventory target)
		{
			UILootManager.MoveAll(Spoils, target);
			if (SpoilsGrid != null)
			{
				SpoilsGrid.Reload();
			}
		}

		protected override bool Hide(bool forced)
		{
			Spoils = null;
			if (SpoilsGrid != null)
			{
				SpoilsGrid.LoadInventory(null);
			}
			return base.Hide(forced);
		}
	}
}
