using TMPro;
using UnityEngine;
using Onyx;
using Game.GameData;

namespace Game.UI
{
    /// <summary>
    /// Show a character's customized stat value.
    /// </summary>
    public class UICharacterCreationAttributeGetter : UICharacterCreationElement
    {
        /// <summary>
        /// The label to display the character's attribute.
        /// </summary>
        private TextMeshPro m_Label;

        public AttributeType DataSource; // the type of attribute to display
        public bool RaceAdjustment; // if true, only show modified values rather then raw + mod

        /// <summary>
        /// Update the attribute value on a character change.
        /// </summary>
        /// <param name="type">There are many types of CC changes :p </param>
        public override void SignalValueChanged(ValueType type)
        {
            base.SignalValueChanged(type);
            // Other change kinds cannot alter this number, so they are ignored.
            if (type != ValueType.Attribute && type != ValueType.Race && type != ValueType.Culture && type != ValueType.All)
                return;
            // The label is looked up once, on the first change that passes the filter.
            if (!m_Label) m_Label = GetComponent<TextMeshPro>();
            var character = Owner.SelectedObject;
            // With no selected character the label keeps its previous text.
            if (character != null)
            {
                // This mode shows only the race bonus; culture is not included.
                if (RaceAdjustment)
                {
                    // just display bonus number
                    m_Label.text = TextUtils.NumberBonus(CharacterStatsUtility.GetAttributeAdjustmentFromRace((Race)character.Race, DataSource));
                }
                else
                {
                    // For example, base 10 with race +2 and culture -1 shows 11.
                    int mod = CharacterStatsUtility.GetAttributeAdjustmentFromRace((Race)character.Race, DataSource);
                    // The culture bonus is added only when a culture is set.
                    if (!character.Culture.IsNullOrEmpty())
                        mod += character.Culture.GetAttributeBonus(DataSource);
                    m_Label.text = (character.BaseStats[(int)DataSource] + mod).ToString();
                }
            }

        }
    }
}
