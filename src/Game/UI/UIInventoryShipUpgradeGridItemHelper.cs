/*
 * Configures a ship-upgrade slot from inspector values. OnyxValidate copies SlotType and SlotIndex
 * onto the sibling UIInventoryBaseGridItem and mirrors the child Icon horizontally when FlipIcon
 * is set. OnyxAwake and OnyxValidate both set the child GSI_EquipmentIcon sprite to an icon chosen
 * from the slot's upgrade type.
 */
using Game.GameData;
using UnityEngine;

namespace Game.UI
{
    [RequireComponent(typeof(UIInventoryBaseGridItem))]
    public class UIInventoryShipUpgradeGridItemHelper : Onyx.OnyxBehavior
    {
        public ShipUpgradeSlotType SlotType;

        public int SlotIndex;

        public bool FlipIcon;

        private UIInventoryBaseGridItem m_gridItem;

        protected override void OnyxAwake()
        {
            base.OnyxAwake();
            UpdateEquipmentIcon();
        }

        protected override void OnyxValidate()
        {
            base.OnyxValidate();
            m_gridItem = GetComponent<UIInventoryBaseGridItem>();
            m_gridItem.ShipUpgradeSlot = SlotType;
            m_gridItem.SlotIndex = SlotIndex;
            // Requires a direct child named Icon.
            Transform transform = base.transform.Find("Icon").transform;
            Vector3 localScale = transform.localScale;
            if (FlipIcon)
            {
                // Only the sign of the x scale is forced and its magnitude is kept: 1.2 becomes
                // -1.2 when flipped, and -1.2 becomes 1.2 when not.
                localScale.x = 0f - Mathf.Abs(localScale.x);
            }
            else
            {
                localScale.x = Mathf.Abs(localScale.x);
            }
            // The assignment is skipped when the scale already matches.
            if (localScale != transform.localScale)
            {
                transform.localScale = localScale;
            }
            UpdateEquipmentIcon();
        }

        private void UpdateEquipmentIcon()
        {
            Transform transform = base.transform.Find("GSI_EquipmentIcon");
            // When the child or the atlas manager is missing, the icon is left untouched.
            if (transform)
            {
                UISprite component = transform.GetComponent<UISprite>();
                if (component && Onyx.SingletonBehavior<UIAtlasManager>.Instance)
                {
                    component.atlas = Onyx.SingletonBehavior<UIAtlasManager>.Instance.GameSystemIcons;
                    // Cannon-type slots share one sprite and the Sails slot has its own. Any other
                    // slot builds the name from its upgrade type in lower case, so a type named X
                    // would give ic_ship_x.
                    if (ShipUpgradeSlotTypeExtender.GetUpgradeType(SlotType) == ShipUpgradeType.Cannons)
                    {
                        component.spriteName = "ic_ship_cannon";
                    }
                    else if (SlotType == ShipUpgradeSlotType.Sails)
                    {
                        component.spriteName = "ic_ship_sail";
                    }
                    else
                    {
                        component.spriteName = "ic_ship_" + ShipUpgradeSlotTypeExtender.GetUpgradeType(SlotType).ToString().ToLowerInvariant();
                    }
                }
            }
        }
    }
}
