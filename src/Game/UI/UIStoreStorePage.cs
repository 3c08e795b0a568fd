using System;
using UnityEngine;

namespace Game.UI
{
	/// <summary>
	/// The goods page of the store window: the vendor's items in one grid and the party's
	/// inventory or stash (ViewingPage) in the other. Items dragged between the grids are bought
	/// and sold; each slot shows its price through its cost label.
	/// </summary>
	public class UIStoreStorePage : MonoBehaviour
	{
		[Tooltip("The grid that shows the vendor's goods.")]
		public UIInventoryItemGrid StoreGrid;

		[Tooltip("The grid that shows the party's items.")]
		public UIInventoryItemGrid PlayerGrid;

		public event Action<PartyInventoryType> OnViewingChanged;

		private PartyInventoryType m_viewingPage = PartyInventoryType.Inventory;

		public PartyInventoryType ViewingPage
		{
			get { return m_viewingPage; }
		}

		/// <summary>
		/// Shows the party's inventory or its stash beside the vendor's goods.
		/// </summary>
		public void ChangePlayerViewing(PartyInventoryType page)
		{
			m_viewingPage = page;
			Reload();
			if (OnViewingChanged != null)
			{
				OnViewingChanged(page);
			}
		}

		public void Reload()
		{
			UIStoreManager manager = UISingletonHudWindow<UIStoreManager>.Instance;
			if (StoreGrid != null)
			{
				StoreGrid.LoadInventory((manager != null) ? manager.Store : null);
			}
			if (PlayerGrid != null)
			{
				PlayerInventory inventory = GameState.PlayerCharacter ? GameState.PlayerCharacter.Inventory : null;
				BaseInventory shown = null;
				if (inventory != null)
				{
					shown = (m_viewingPage == PartyInventoryType.Stash) ? (BaseInventory)inventory.StashInventory : inventory;
				}
				PlayerGrid.LoadInventory(shown);
			}
		}
	}
}
