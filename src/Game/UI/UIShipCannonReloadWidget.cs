using Game.GameData;
using TMPro;
using UnityEngine;
using Onyx;

namespace Game.UI
{
	public class UIShipCannonReloadWidget : UIInventoryGridItemDependentBehavior
	{
		#region Unity Editor Exposed Variables
		/// <summary>
		/// A widget that will be faded out when the ship is currently reloading.
		/// </summary>
		[SerializeField] UIWidget m_reloadWidget;
		/// <summary>
		/// The label containing the remaining turn count.
		/// </summary>
		[SerializeField] TextMeshPro m_reloadTimeLabel;
		#endregion

		#region IInventoryGridItemDependentBehavior Functions
		protected override void Reload(UIInventoryBaseGridItem gridItem)
		{
			base.Reload(gridItem);
			// Returns early outside a duel. The label and widget then keep whatever alpha they
			// last had.
			if(!(SingletonBehavior<ShipDuelManager>.Instance))
			{
				return;
			}
			IShipStatus playerStatus = SingletonBehavior<ShipDuelManager>.Instance.CurrentState.Player;
			if(playerStatus.IsCannonLoaded(ParentGridItem.GetShipUpgradeSlotKey(), SingletonBehavior<ShipDuelManager>.Instance.CurrentState.CurrentTurn))
			{
				//Hide the reload widget
				m_reloadTimeLabel.alpha = 0;
				// The label and the fade widget are both hidden through alpha rather than
				// deactivated.
				m_reloadWidget.alpha = 0;
			}
			else
			{
				//Get the remaining turns from the player ship status and use that as the label.
				m_reloadTimeLabel.text = playerStatus.GetCannonRemainingReloadTurns(ParentGridItem.GetShipUpgradeSlotKey(), SingletonBehavior<ShipDuelManager>.Instance.CurrentState.CurrentTurn).ToString();
				// Both are restored to full alpha because a previous load may have hidden them.
				m_reloadTimeLabel.alpha = 1;
				m_reloadWidget.alpha = 1;
			}
		}
		#endregion
	}
}
