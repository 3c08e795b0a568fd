/*
 * A populator of color buttons that tracks one selected color. Set(list) rebuilds the buttons, and
 * InitClone gives each new clone a click listener. A click makes that button's color the
 * selection, which toggles on the matching buttons and fires OnColorChanged. RefreshVisuals
 * reapplies the toggle states without firing the event, and on destroy the click handlers are
 * removed from every clone.
 */
using Onyx;
using UnityEngine;

namespace Game.UI
{
    public class UIColorListPopulator : UIPopulator
    {
        public readonly OnyxEvent<Color> OnColorChanged = new OnyxEvent<Color>();

        private Color m_selectedColor;

        public Color SelectedColor
        {
            get { return m_selectedColor; }
            set
            {
                m_selectedColor = value;
                foreach (var clone in ActiveChildren)
                {
                    UIColorButton button = clone.GetComponent<UIColorButton>();
                    // Several buttons holding the same color all toggle on together.
                    button.SetToggleState(button.Color == m_selectedColor);
                }
                // The event fires on every assignment, even when the color is unchanged.
                OnColorChanged.Trigger(m_selectedColor);
            }
        }

        protected override void OnyxDestroy()
        {
            base.OnyxDestroy();

            // Walks m_clones rather than ActiveChildren, so handlers are also removed from
            // inactive clones.
            for ( int i = 0; i < m_clones.Count; i++ )
                UIEventListener.Get(m_clones[i]).onClick -= OnChildClick;
        }

        protected override void InitClone(GameObject clone)
        {
            base.InitClone(clone);

            UIEventListener.Get(clone).onClick += OnChildClick;
        }

        public void Set(ColorList list)
        {
            // Populate(0) resets the clones before one button is activated per color.
            Populate(0);

            foreach (var col in list)
            {
                UIColorButton colorClone = ActivateClone<UIColorButton>();
                colorClone.Set(col);
            }
        }

        public void RefreshVisuals()
        {
            foreach (var clone in ActiveChildren)
            {
                UIColorButton button = clone.GetComponent<UIColorButton>();
                button.SetToggleState(button.Color == m_selectedColor);
            }
        }

        private void OnChildClick(GameObject sender)
        {
            Color color = sender.GetComponent<UIColorButton>().Color;
            SelectedColor = color;
        }
    }
}
