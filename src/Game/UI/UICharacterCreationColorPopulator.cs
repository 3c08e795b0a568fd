/*
 * A color picker that makes one color setter clone per color in the list for its picker type and
 * the character's subrace. Incoming signals are filtered: a Subrace change always rebuilds, and a
 * Major or Minor picker also rebuilds on its first signal of any type. A rebuild resets the clones
 * and decides visibility: a Skin2 picker shows only when the subrace's second color channel is
 * skin, otherwise it gets no clones and its label is hidden.
 */
using Game.GameData;
using TMPro;
using UnityEngine;

namespace Game.UI
{
    [RequireComponent(typeof(UIPopulator))]
    public class UICharacterCreationColorPopulator : UICharacterCreationElement
    {
        public CharacterColorType PickerType;

        public UIPopulator Populator;

        [SerializeField]
        private TextMeshPro m_label;

        private bool m_initialized;

        public override void SignalValueChanged(ValueType type)
        {
            // Subrace changes, and the first signal to a Major or Minor picker, reach the base refresh and rebuild the list.
            if (type == ValueType.Subrace ||
                ((PickerType == CharacterColorType.Major ||
                PickerType == CharacterColorType.Minor) &&
                m_initialized == false))
            {
                base.SignalValueChanged(type);

                // Both branches rebuild; this one also sets m_initialized, so later non-Subrace
                // signals to a Major or Minor picker are ignored.
                if ((PickerType == CharacterColorType.Major ||
                    PickerType == CharacterColorType.Minor) &&
                    m_initialized == false)
                {
                    RefreshColorList();
                    m_initialized = true;
                }
                else
                {
                    RefreshColorList();
                }
            }
        }

        private void RefreshColorList()
        {
            // Populate(0) resets the clone count before rebuilding, so each color below adds
            // exactly one clone.
            Populator.Populate(0);
            bool showElement = PickerType != CharacterColorType.Skin2 || // if it's not skin2, it's active
                (PickerType == CharacterColorType.Skin2 && NPCAppearanceOptionsGameData.Instance.GetSubraceAppearanceData(m_character.Subrace).ColorChannel2 == CharacterColorChannel.Skin);// if it's Skin2, it's only active if this channel is supposed to be skin
            if (showElement)
            {
                ColorList colorList = ColorListManager.GetColorList(PickerType, m_character.Subrace);
                foreach (Color col in colorList) // copy colors from list to clones
                {
                    // Each clone takes this picker's type and one color; a template without the
                    // setter logs an error once per color.
                    UICharacterCreationColorSetter colorClone = Populator.ActivateClone<UICharacterCreationColorSetter>();
                    if (colorClone)
                    {
                        colorClone.PickerType = PickerType;
                        colorClone.ColorSelection = col;
                    }
                    else
                    {
                        Debug.LogError("Error: RootPopulatedObject on populator " + Populator.gameObject.name + " has no UICharacterCreationColorSetter component!");
                    }
                }
            }
            // The label follows the same visibility as the clones.
            if (m_label)
                m_label.gameObject.SetActive(showElement);
        }
    }
}
