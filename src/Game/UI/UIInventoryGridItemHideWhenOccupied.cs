/*
 * Hides the attached widget by alpha and disables its button while the parent slot holds something
 * or is blocked. Invert flips this, so the widget then shows only for an occupied or blocked slot.
 */
namespace Game.UI
{
    [ClassTooltip("Hides the attached widget when the parent inventory griditem is occupied.")]
    public class UIInventoryGridItemHideWhenOccupied : UIInventoryGridItemDependentBehavior
    {
        public bool Invert;

        private IUIWidget m_widget;

        private UIIsButton m_button;

        private float m_baseAlpha;

        protected override void Reload(UIInventoryBaseGridItem item)
        {
            if (!item)
            {
                return;
            }
            // Cached once. A zero authored alpha is replaced by 1 so that showing the widget makes
            // it visible.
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
            // For example, an empty unblocked slot gives false (shown), and a filled or blocked
            // slot gives true (hidden), before Invert applies.
            bool hidden = !item.IsEmpty || item.Blocked;
            if (Invert)
            {
                hidden = !hidden;
            }
            if (m_button)
            {
                m_button.enabled = !hidden;
            }
            m_widget.alpha = ((!hidden) ? m_baseAlpha : 0f);
        }
    }
}
