/*
 * One color swatch toggle: it tints its widget, gives its image button matching neutral and hover
 * colors, and reports selected when the character's color for its picker type equals its own. Set
 * writes the color and signals Color. Only All, Color and Subrace signals reach the base refresh.
 */
using UnityEngine;
using Game.GameData;

namespace Game.UI
{
    public class UICharacterCreationColorSetter : UICharacterCreationToggleSetter
    {
        public CharacterColorType PickerType;

        [SerializeField]
        private UISprite m_coloredWidget;

        private UIImageButtonRevised m_imageButtonRevised;
        private Color m_colorSelection = Color.white;

        public Color ColorSelection
        {
            get { return m_colorSelection; }

            set
            {
                m_colorSelection = value;
                m_coloredWidget.color = m_colorSelection;

                // The image button is looked up on the widget until one is found, then cached.
                if (!m_imageButtonRevised)
                {
                    m_imageButtonRevised = m_coloredWidget.GetComponent<UIImageButtonRevised>();
                }

                if (m_imageButtonRevised)
                {
                    m_imageButtonRevised.NeutralColor = m_colorSelection;
                    HSBColor mousedColor = new HSBColor(m_colorSelection);
                    // Hover color is the swatch with brightness raised by 0.3 and capped at 1:
                    // brightness 0.5 becomes 0.8, and 0.9 becomes 1.0.
                    mousedColor.b = Mathf.Clamp01(mousedColor.b + 0.3f);
                    m_imageButtonRevised.MousedColor = mousedColor.ToColor();
                }
            }
        }

        protected override bool GetIsSelected()
        {
            // Color.Equals compares every component exactly, so a near match counts as not
            // selected.
            return m_character.GetColor(PickerType).Equals(ColorSelection);
        }

        public override void Set()
        {
            m_character.SetColor(PickerType, ColorSelection);
            Owner.SignalValueChanged(ValueType.Color);
        }

        public override void SignalValueChanged(ValueType type)
        {
            if (type == ValueType.All ||
                type == ValueType.Color ||
                type == ValueType.Subrace)
            {
                base.SignalValueChanged(type);
            }
        }
    }
}
