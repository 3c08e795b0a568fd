/*
 * Marks a crew slot as injured or occupied by enabling its sprite with a status icon, and turns
 * off an optional companion widget while a status shows. Reload resolves the crew member from
 * either grid item kind and keeps one subscription to that member's event-assignment change, so
 * Reload reruns when it fires. In a ship combat encounter with a resolvable ship, injury and event
 * assignment come from the duel's ship state; elsewhere only a SevereInjuryManager injury counts.
 * FindParent caches the nearest ship selector, which picks that ship.
 */
using UnityEngine;

namespace Game.UI
{
    [RequireComponent(typeof(UISprite))]
    public class UIInventoryGridItemCrewStatusWidget : UIInventoryGridItemDependentBehavior
    {
        [Tooltip("A widget to hide when this one is active.")]
        [SerializeField]
        private UIWidget m_hideWidget;

        [Tooltip("Is this widget in a ship event?")]
        [SerializeField]
        private bool m_isEvent;

        private UISprite m_sprite;

        /// <summary>
        /// Set in FindParent; null forces the non-combat branch in Reload.
        /// </summary>
        private ISelectAnObject<ShipConfiguration> m_parentShipSelector;

        /// <summary>
        /// The member whose event currently holds this widget's handler, tracked so it can be
        /// swapped on Reload and released on destroy.
        /// </summary>
        private ShipCrewMember m_subscribedCrewmember;

        protected override void OnyxAwake()
        {
            m_sprite = GetComponent<UISprite>();
            base.OnyxAwake();
        }

        public override void FindParent()
        {
            m_parentShipSelector = UIWindowManager.FindParentISelectAnObject<ShipConfiguration>(base.transform);
            base.FindParent();
        }

        private void OnCrewEventAssignmentChanged(ShipCrewMember crewMember)
        {
            Reload(ParentGridItem);
        }

        protected override void OnyxDestroy()
        {
            if (m_subscribedCrewmember != null)
            {
                m_subscribedCrewmember.OnEventAssignmentChanged.Unsubscribe(OnCrewEventAssignmentChanged);
                m_subscribedCrewmember = null;
            }
            base.OnyxDestroy();
        }

        protected override void Reload(UIInventoryBaseGridItem gridItem)
        {
            base.Reload(gridItem);
            UIInventoryGridItem uIInventoryGridItem = gridItem as UIInventoryGridItem;
            UIInventoryGridReferenceItem uIInventoryGridReferenceItem = gridItem as UIInventoryGridReferenceItem;
            Item item = (!uIInventoryGridItem) ? null : uIInventoryGridItem.Item;
            if (item == null)
            {
                item = uIInventoryGridReferenceItem ? uIInventoryGridReferenceItem.ItemReference : null;
            }
            ShipCrewMember shipCrewMember = item as ShipCrewMember;
            // Swaps the subscription only when the member changes: the old one is released before
            // the new one is added, so at most one is held, and null on either side is skipped.
            if (m_subscribedCrewmember != shipCrewMember)
            {
                if (m_subscribedCrewmember != null)
                {
                    m_subscribedCrewmember.OnEventAssignmentChanged.Unsubscribe(OnCrewEventAssignmentChanged);
                }
                m_subscribedCrewmember = shipCrewMember;
                if (m_subscribedCrewmember != null)
                {
                    m_subscribedCrewmember.OnEventAssignmentChanged.Subscribe(OnCrewEventAssignmentChanged);
                }
            }
            if (shipCrewMember == null)
            {
                // Hidden here for an empty slot, but the status logic below still runs and sets
                // the final state.
                m_sprite.enabled = false;
                if (m_hideWidget)
                {
                    m_hideWidget.enabled = true;
                }
            }
            bool isInjured = false;
            bool isOccupied = false;
            // The combat branch needs all four: a ship selector, a duel manager, an active combat
            // encounter and a current duel state.
            if (m_parentShipSelector != null && Onyx.SingletonBehavior<ShipDuelManager>.Instance && ShipDuelManager.IsInCombatEncounter() && Onyx.SingletonBehavior<ShipDuelManager>.Instance.CurrentState != null)
            {
                ShipState ship = Onyx.SingletonBehavior<ShipDuelManager>.Instance.CurrentState.GetShip(m_parentShipSelector.SelectedObject);
                if (ship != null)
                {
                    isInjured = ship.IsCrewMemberInjured(shipCrewMember);
                    isOccupied = ship.IsCrewMemberAssignedToEvent(shipCrewMember) && !m_isEvent;
                }
            }
            else
            {
                isInjured = shipCrewMember != null && Onyx.SingletonBehavior<SevereInjuryManager>.Instance.CharacterHasInjury(shipCrewMember);
            }
            // Injury outranks occupation: a crew member who is both injured and assigned shows the
            // injured icon.
            if (isInjured)
            {
                m_sprite.enabled = true;
                m_sprite.spriteName = "ic_crew_injured";
                if (m_hideWidget)
                {
                    m_hideWidget.enabled = false;
                }
            }
            else if (isOccupied)
            {
                m_sprite.enabled = true;
                m_sprite.spriteName = "ic_crew_occupied";
                if (m_hideWidget)
                {
                    m_hideWidget.enabled = false;
                }
            }
            else
            {
                // With neither status, the sprite is hidden and the companion widget is shown
                // again.
                m_sprite.enabled = false;
                if (m_hideWidget)
                {
                    m_hideWidget.enabled = true;
                }
            }
        }
    }
}
