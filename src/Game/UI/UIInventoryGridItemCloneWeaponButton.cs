/*
 * Shows a button over an equippable item's slot that starts a ghost drag of that item, and swaps
 * its sprite to show whether the item is already ghosted. UpdateVisibility recomputes the sprite
 * from three inputs: hover on the button itself (OnHover), hover on the parent slot
 * (OnParentHover, hooked in FindParent), and the global inventory's dragging state
 * (OnItemDragChange, hooked while enabled). Enable, Start and Reload also call it, so a newly
 * bound slot is drawn correctly.
 */
using System;
using UnityEngine;

namespace Game.UI
{
    public class UIInventoryGridItemCloneWeaponButton : UIInventoryGridItemDependentBehavior
    {
        private UIImageButtonRevised m_button;

        private UISprite m_sprite;

        /// <summary>
        /// The two hover flags are OR'd, so the button stays visible while the pointer moves from
        /// the slot onto the button itself.
        /// </summary>
        private bool m_isSelfHovered;

        private bool m_isSlotHovered;

        [SerializeField]
        private SpriteKey m_notLinked;

        [SerializeField]
        private SpriteKey m_isLinked;

        protected override void OnyxAwake()
        {
            base.OnyxAwake();
            // Attaches the behaviour that disables this button while an item is held, reusing one
            // that is already on the GameObject.
            ResourceManager.GetOrAddComponent<UIDisableButtonWhileItemHeld>(base.gameObject);
        }

        protected override void OnyxEnable()
        {
            base.OnyxEnable();
            // Subscribed on enable and removed on disable, so a disabled button does not react to
            // drag changes.
            Onyx.SingletonBehavior<UIGlobalInventory>.Instance.OnDraggingChanged += OnItemDragChange;
            UpdateVisibility();
        }

        protected override void OnyxDisable()
        {
            base.OnyxDisable();
            // The singleton may already be destroyed during teardown, and Unity's bool check on it
            // avoids unsubscribing from a destroyed instance.
            if (Onyx.SingletonBehavior<UIGlobalInventory>.Instance)
            {
                Onyx.SingletonBehavior<UIGlobalInventory>.Instance.OnDraggingChanged -= OnItemDragChange;
            }
        }

        protected override void OnyxStart()
        {
            base.OnyxStart();
            UpdateVisibility();
        }

        public override void FindParent()
        {
            // Detaches from the old parent before base.FindParent rebinds, so the button stops
            // receiving hover events from a slot it no longer belongs to.
            if (ParentGridItem != null)
            {
                ParentGridItem.OnHovered.Unsubscribe(OnParentHover);
            }
            base.FindParent();
            if (ParentGridItem != null)
            {
                ParentGridItem.OnHovered.Subscribe(OnParentHover);
            }
        }

        private void OnHover(bool over)
        {
            m_isSelfHovered = over;
            UpdateVisibility();
        }

        private void OnParentHover(UIInventoryBaseGridItem sender, bool over)
        {
            m_isSlotHovered = over;
            UpdateVisibility();
        }

        private void OnClick()
        {
            // A click while any item is already being dragged does nothing.
            if (!Onyx.SingletonBehavior<UIGlobalInventory>.Instance.IsDraggingItem)
            {
                UIInventoryGridItem component = ParentGridItem as UIInventoryGridItem;
                // Only UIInventoryGridItem parents start the ghost drag; other slot kinds ignore
                // the click.
                if (component)
                {
                    Onyx.SingletonBehavior<UIGlobalInventory>.Instance.BeginDragGhost(ParentGridItem, false);
                }
            }
        }

        private void OnTooltip(bool over)
        {
            if (over)
            {
                UIActionBarTooltip.GlobalShow(m_sprite, GuiStringTable.GetText(3373));
            }
            else
            {
                UIBaseTooltip.GlobalHide();
            }
        }

        private void OnItemDragChange(bool dragging)
        {
            UpdateVisibility();
        }

        protected override void Reload(UIInventoryBaseGridItem gridItem)
        {
            base.Reload(gridItem);
            UpdateVisibility();
        }

        private void UpdateVisibility()
        {
            if (m_button == null)
            {
                m_button = GetComponent<UIImageButtonRevised>();
            }
            if (m_sprite == null)
            {
                m_sprite = GetComponent<UISprite>();
            }
            UIInventoryGridItem uIInventoryGridItem = ParentGridItem as UIInventoryGridItem;
            // Parents that are not UIInventoryGridItem, and items that are not Equippable, fall to
            // the branch that hides the sprite.
            Equippable equippable = uIInventoryGridItem ? (uIInventoryGridItem.Item as Equippable) : null;
            if (equippable != null)
            {
                bool isItemGhosted = uIInventoryGridItem.IsItemGhosted;
                bool hovered = m_isSelfHovered || m_isSlotHovered;
                // && binds tighter than ||, so this is (hovered and not dragging) or ghosted. A
                // ghosted item with no hover stays visible; a hovered, non-ghosted item is hidden
                // during a drag.
                bool visible = hovered && !Onyx.SingletonBehavior<UIGlobalInventory>.Instance.IsDraggingItem || isItemGhosted;
                m_sprite.alpha = ((!visible) ? 0f : 1f);
                // The sprite is swapped even while alpha is 0, so it is already correct when the
                // button next appears.
                m_sprite.spriteName = (isItemGhosted ? m_isLinked.SpriteName : m_notLinked.SpriteName);
            }
            else
            {
                m_sprite.alpha = 0f;
            }
        }
    }
}
