/*
 * Shows the rank icon of a crew member in the parent slot, for the slot's own job or, inside a
 * ship management window, for the job chosen in the shared crew filter. UpdateSprite runs on every
 * Reload and every filter change. It copies the job level's icon onto the sprite, or hides the
 * sprite by alpha when the slot holds no crew member.
 */
using UnityEngine;

namespace Game.UI
{
    [RequireComponent(typeof(UISprite))]
    [ClassTooltip("The attached sprite shows the equipped crewman's rank in the parent's position.")]
    public class UIInventoryGridItemCrewRankIcon : UIInventoryGridItemDependentBehavior
    {
        private UISprite m_sprite;

        private bool m_useGlobalFilter = true;

        protected override void OnyxAwake()
        {
            m_sprite = GetComponent<UISprite>();
            // The shared filter applies only when a UIShipManagementManager is an ancestor; the
            // Unity object-to-bool conversion gives false when none is found.
            m_useGlobalFilter = (bool)GetComponentInParent<UIShipManagementManager>();
            if (m_useGlobalFilter)
            {
                UIInventoryShipCrewFilter.OnCurrentFilterChanged.Subscribe(OnShipCrewFilterChanged);
            }
            base.OnyxAwake();
        }

        protected override void OnyxDestroy()
        {
            // Unsubscribes whether or not Awake subscribed.
            UIInventoryShipCrewFilter.OnCurrentFilterChanged.Unsubscribe(OnShipCrewFilterChanged);
            base.OnyxDestroy();
        }

        private void OnShipCrewFilterChanged(Game.GameData.ShipCrewJobType jobType)
        {
            UpdateSprite();
        }

        protected override void Reload(UIInventoryBaseGridItem gridItem)
        {
            base.Reload(gridItem);
            UpdateSprite();
        }

        private void UpdateSprite()
        {
            UIInventoryGridItem uIInventoryGridItem = ParentGridItem as UIInventoryGridItem;
            UIInventoryGridReferenceItem uIInventoryGridReferenceItem = ParentGridItem as UIInventoryGridReferenceItem;
            // Regular slots supply Item; when that yields nothing, a reference slot's
            // ItemReference is tried.
            Item item = (!uIInventoryGridItem) ? null : uIInventoryGridItem.Item;
            if (item == null)
            {
                item = uIInventoryGridReferenceItem ? uIInventoryGridReferenceItem.ItemReference : null;
            }
            if (item is ShipCrewMember)
            {
                ShipCrewMember shipCrewMember = (ShipCrewMember)item;
                Game.GameData.ShipCrewJobType jobType = ParentGridItem.ShipCrewSlot;
                // A filter value of zero leaves the slot's own job type in use; any other filter
                // overrides it.
                if (m_useGlobalFilter && UIInventoryShipCrewFilter.CurrentFilter != 0)
                {
                    jobType = UIInventoryShipCrewFilter.CurrentFilter;
                }
                shipCrewMember.GetJobLevel(jobType).GetSpriteIcon().CopyDataToSprite(m_sprite);
                m_sprite.alpha = 1f;
            }
            else
            {
                m_sprite.alpha = 0f;
            }
        }
    }
}
