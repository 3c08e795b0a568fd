/*
 * Links a grid item's cannon to an on/off toggle and an ammo-type icon. Flipping the toggle writes
 * the enabled state to the ship status manager. UpdateState reads back whether the cannon can
 * fire, hiding the button's parent object if it cannot, and whether it is enabled. The ammo icon
 * is refreshed on start, on reload, when the manager's ammo type changes and when the parent ship
 * configuration selection changes. FindParent drops its old selector subscription before adding a
 * new one, so handlers do not stack, and OnyxDestroy removes both subscriptions.
 */
using Game.GameData;
using UnityEngine;
using Onyx;

namespace Game.UI
{
	public class UIShipFireCannonToggle : UIInventoryGridItemDependentBehavior
	{
		[SerializeField] UIMultiSpriteImageButton m_button;
		[SerializeField] UISprite m_ammoTypeIcon;
		UITooltipContentTrigger m_tooltipTrigger;
		ISelectAnObject<ShipConfiguration> m_parentSelector;

		protected override void OnyxAwake()
		{
			m_button.OnToggleStateChanged.Subscribe(OnToggleStateChanged);
			// The tooltip trigger sits on the ammo icon, so hovering that icon shows the ammo
			// details.
			m_tooltipTrigger = ResourceManager.GetOrAddComponent<UITooltipContentTrigger>(m_ammoTypeIcon.gameObject);
			base.OnyxAwake();
		}

		protected override void OnyxEnable()
		{
			base.OnyxEnable();
			UpdateState();
		}

		protected override void OnyxStart()
		{
			base.OnyxStart();
			UISingletonHudWindow<UIShipStatusManager>.Instance.OnAmmoTypeChanged.Subscribe(OnAmmoTypeChanged);
			UpdateAmmoType();
		}

		protected override void OnyxDestroy()
		{
			base.OnyxDestroy();
			// The singleton may already be gone during teardown, so it is checked before
			// unsubscribing.
			if(UISingletonHudWindow<UIShipStatusManager>.Instance)
			{
				UISingletonHudWindow<UIShipStatusManager>.Instance.OnAmmoTypeChanged.UnsubscribeSafe(OnAmmoTypeChanged);
			}
			if(m_parentSelector != null)
			{
				m_parentSelector.OnSelectedObjectChanged.Unsubscribe(OnSelectedObjectChanged);
			}
		}

		public override void FindParent()
		{
			if(m_parentSelector != null)
			{
				m_parentSelector.OnSelectedObjectChanged.Unsubscribe(OnSelectedObjectChanged);
			}
			m_parentSelector = UIWindowManager.FindParentISelectAnObject<ShipConfiguration>(transform);
			if(m_parentSelector != null)
			{
				m_parentSelector.OnSelectedObjectChanged.Subscribe(OnSelectedObjectChanged);
			}
			base.FindParent();
		}

		protected override void Reload(UIInventoryBaseGridItem gridItem)
		{
			base.Reload(gridItem);
			UpdateState();
			UpdateAmmoType();
		}

		void OnToggleStateChanged(UIMultiSpriteImageButton sender, bool state)
		{
			UISingletonHudWindow<UIShipStatusManager>.Instance.SetCannonEnabled(ParentGridItem.GetShipUpgradeSlotKey(), state);
		}

		void OnAmmoTypeChanged(ShipDuelAmmoTypeGameData ammoType)
		{
			UpdateAmmoType();
		}

		void OnSelectedObjectChanged()
		{
			UpdateAmmoType();
		}

		void UpdateState()
		{
			ShipUpgradeSlotKey key = ParentGridItem.GetShipUpgradeSlotKey();
			m_button.transform.parent.gameObject.SetActive(UISingletonHudWindow<UIShipStatusManager>.Instance.CanFireCannon(key));
			m_button.SetToggleState(UISingletonHudWindow<UIShipStatusManager>.Instance.GetCannonEnabled(key));
		}

		public void UpdateAmmoType()
		{
			//Only update ammo if we've actually got an item to use as ammo.
			if(m_parentSelector.SelectedObject != null)
			{
				// The manager's ammo choice passes through this upgrade's ValidateAmmoType, so the
				// icon and tooltip show the value it returns rather than the raw choice.
				ShipUpgradeItem upgrade = m_parentSelector.SelectedObject.GetUpgradeInSlot(ParentGridItem.GetShipUpgradeSlotKey());
				if(upgrade != null)
				{
					ShipDuelAmmoTypeGameData ammo = UISingletonHudWindow<UIShipStatusManager>.Instance.GetAmmoType();
					ammo = upgrade.ValidateAmmoType(ammo);
					ammo.GetSpriteIcon().CopyDataToSprite(m_ammoTypeIcon);
					m_tooltipTrigger.SetTooltipContent(ammo);
					m_ammoTypeIcon.gameObject.SetActive(true);
				}
				else
				{
					// An empty slot hides the ammo icon.
					m_ammoTypeIcon.gameObject.SetActive(false);
				}
			}
			else
			{
				m_ammoTypeIcon.gameObject.SetActive(false);
			}
		}
	}
}
