/*
 * A color picker that fills a color list populator with the list for its picker type, and writes
 * the chosen color back to the character. Major and Minor lists are read with Subrace.None, while
 * Skin, Hair, Hair2 and Skin2 lists depend on the character's subrace and are rebuilt when a
 * Subrace change is signaled. On awake it builds the list, refreshes toggle states and subscribes
 * to color changes; on destroy it unsubscribes.
 */
using Game.GameData;
using Onyx;
using UnityEngine;

namespace Game.UI
{
    public class UICharacterCreationColorGrid : UICharacterCreationElement
    {
        [SerializeField]
        private UIColorListPopulator m_colorPopulator;

        /// <summary>
        /// Picks both the list shown and the character property written when a color is chosen.
        /// </summary>
        public CharacterColorType m_pickerType;

        protected override void OnyxAwake()
        {
            base.OnyxAwake();

            // The list is filled before RefreshVisuals so toggle states are applied to the new
            // buttons.
            RefreshColorList();

            m_colorPopulator.RefreshVisuals();
            m_colorPopulator.OnColorChanged.Subscribe(HandleColorChanged);
        }

        protected override void OnyxDestroy()
        {
            // Unsubscribes before base destroy so the populator, which can outlive this element,
            // holds no handler to it.
            m_colorPopulator.OnColorChanged.UnsubscribeSafe(HandleColorChanged);
            base.OnyxDestroy();
        }

        public override void SignalValueChanged(ValueType type)
        {
            base.SignalValueChanged(type);
            // Only a Subrace signal rebuilds the list; every other type just reaches the base.
            if (type == ValueType.Subrace)
                RefreshColorList();
        }

        private void RefreshColorList()
        {
            switch (m_pickerType)
            {
                case CharacterColorType.Major:
                    m_colorPopulator.Set(ColorListManager.GetColorList(CharacterColorType.Major, Subrace.None));
                    break;
                case CharacterColorType.Minor:
                    m_colorPopulator.Set(ColorListManager.GetColorList(CharacterColorType.Minor, Subrace.None));
                    break;
                case CharacterColorType.Skin:
                    ColorList skinColorList = ColorListManager.GetColorList(CharacterColorType.Skin, m_character.Subrace);
                    // When the subrace has no skin list, the error goes to the log and on screen
                    // for 10 seconds, and the populator keeps whatever buttons it held.
                    if (skinColorList == null)
                    {
                        Debug.LogError("Error: Subrace " + m_character.Subrace + " does not have any Skin colors defined!");
                        UIDebug.LogOnScreenWarning("Error: Subrace " + m_character.Subrace + " does not have any Skin colors defined!", UIDebug.Department.Design, 10.0f);
                    }
                    else
                    {
                        m_colorPopulator.Set(skinColorList);
                    }
                    break;
                case CharacterColorType.Hair:
                // Hair2 shares the Hair list, since both cases read CharacterColorType.Hair.
                case CharacterColorType.Hair2:
                    ColorList hairColorList = ColorListManager.GetColorList(CharacterColorType.Hair, m_character.Subrace);
                    if (hairColorList == null)
                    {
                        Debug.LogError("Error: Subrace " + m_character.Subrace + " does not have any Hair colors defined!");
                        UIDebug.LogOnScreenWarning("Error: Subrace " + m_character.Subrace + " does not have any Hair colors defined!", UIDebug.Department.Design, 10.0f);
                    }
                    else
                    {
                        m_colorPopulator.Set(hairColorList);
                    }
                    break;
                case CharacterColorType.Skin2:
                    m_colorPopulator.Set(ColorListManager.GetColorList(CharacterColorType.Skin2, m_character.Subrace));
                    break;
            }
        }

        private void HandleColorChanged(Color color)
        {
            // Only Major, Minor, Skin and Hair have cases; a color picked on a Hair2 or Skin2 grid
            // is not written to the character and no signal is sent.
            switch (m_pickerType)
            {
                case CharacterColorType.Major:
                    m_character.MajorColor = color;
                    Owner.SignalValueChanged(ValueType.Color);
                    break;

                case CharacterColorType.Minor:
                    m_character.MinorColor = color;
                    Owner.SignalValueChanged(ValueType.Color);
                    break;

                case CharacterColorType.Skin:
                    m_character.SkinColor = color;
                    Owner.SignalValueChanged(ValueType.Color);
                    break;

                case CharacterColorType.Hair:
                    m_character.HairColor = color;
                    Owner.SignalValueChanged(ValueType.Color);
                    break;
            }
        }
    }
}
