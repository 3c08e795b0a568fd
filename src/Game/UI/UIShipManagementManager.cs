using Onyx;

namespace Game.UI
{
	/// <summary>
	/// The ship management window: crew, upgrades and supplies of the party's active ship, which
	/// it offers as the selected ship to the widgets inside it. Closing it clears the crew filter.
	/// </summary>
	public class UIShipManagementManager : UISingletonHudWindow<UIShipManagementManager>, ISelectAnObject<ShipConfiguration>
	{
		private readonly OnyxEvent m_onSelectedObjectChanged = new OnyxEvent();

		private ShipConfiguration m_shownShip;

		public OnyxEvent OnSelectedObjectChanged
		{
			get { return m_onSelectedObjectChanged; }
		}

		public ShipConfiguration SelectedObject
		{
			get { return m_shownShip; }
		}

		protected override void Show()
		{
			base.Show();
			m_shownShip = (ShipManager.Instance != null) ? ShipManager.Instance.GetActivePlayerShip() : null;
			m_onSelectedObjectChanged.Trigger();
		}

		protected override bool Hide(bool forced)
		{
			UIInventoryShipCrewFilter.ClearFilter();
			return base.Hide(forced);
		}
	}
}
