/*
 * Shows the level step that choosing a class produces, as the text for string 2904 followed by
 * "before > after". With GetCharacterLevel returning 3 the label reads that text, then "2 > 3". A
 * null selection clears the label. The label component is looked up on the first notification and
 * cached.
 */
using Game.GameData;
using UnityEngine;

namespace Game.UI
{
    [ClassTooltip("Populates the attached label with the pending character level of this character.")]
    [RequireComponent(typeof(TMPro.TextMeshPro))]
    public class UICharacterCreationClassLevelLabel : UIParentSelectorListener<CharacterCreationCharacter>
    {
        private TMPro.TextMeshPro m_label;

        protected override void NotifySelectionChanged(CharacterCreationCharacter selection)
        {
            base.NotifySelectionChanged(selection);
            if (m_label == null)
                m_label = GetComponent<TMPro.TextMeshPro>();

            if (selection != null)
            {
                var levelAfterClassSelection = selection.GetCharacterLevel();
                var levelBeforeClassSelection = levelAfterClassSelection - 1;
                m_label.text = GuiStringTable.GetText(2904) + " " + levelBeforeClassSelection + " > " +
                               levelAfterClassSelection;
            }
            else
            {
                m_label.text = string.Empty;
            }
        }
    }
}
