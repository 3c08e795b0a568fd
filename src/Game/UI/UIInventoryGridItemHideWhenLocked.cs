/*
 * Hides the attached widget by alpha and disables its button while the parent slot is blocked, or
 * while it is not blocked when Invert is set.
 */
namespace Game.UI
{
    [ClassTooltip("Disables the specified object while the specified Grid Item is blocked.")]
    public class UIInventoryGridItemHideWhenLocked : UIInventoryGridItemDependentBehavior
    {
        public bool Invert;

        private IUIWidget m_widget;

        private UIIsButton m_button;

        private float m_baseAlpha;

        protected override void Reload(UIInventoryBaseGridItem item)
        {
            // Without a parent item the widget keeps its current state.
            if (!item)
            {
                return;
            }
            // Cached on the first Reload, including the authored alpha that showing restores. An
            // authored alpha of 0 is stored as 1, so a widget authored invisible still appears
            // when shown.
            if (m_widget == null)
            {
                m_widget = GetComponent<IUIWidget>();
                m_button = GetComponent<UIIsButton>();
                m_baseAlpha = m_widget.alpha;
                if (m_baseAlpha == 0f)
                {
                    m_baseAlpha = 1f;
                }
            }
            bool hidden = item.Blocked;
            if (Invert)
            {
                hidden = !hidden;
            }
            if (m_button)
            {
                m_button.enabled = !hidden;
            }
            m_widget.alpha = ((!hidden) ? m_baseAlpha : 0f);
            // An image button also stops coloring its sprite while hidden.
            if (m_button is UIImageButtonRevised)
            {
                ((UIImageButtonRevised)m_button).ColorSprite = !hidden;
            }
        }
    }
}
