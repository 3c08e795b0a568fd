/*
 * Modal window where the player picks a behavior for one slot button. Show records the character
 * and the calling button, sets the title from the character's class, and activates the window so
 * its grid fills. Clicking a grid item calls OnScriptSelected, which applies that behavior to the
 * source button at once and hides the window. Accept applies the last picked item again if there
 * is one, and Cancel only hides.
 */
using Onyx;
using TMPro;
using UnityEngine;

namespace Game.UI
{
    public class UIBehaviorPickerWindow : SingletonBehavior<UIBehaviorPickerWindow>
    {
        public UIMultiSpriteImageButton AcceptButton;
        public UIMultiSpriteImageButton CancelButton;
        public TextMeshPro TitleLabel;
        [System.NonSerialized]
        public CustomAIBehavior SelectedCustomAIBehavior;
        [System.NonSerialized]
        public CharacterStats SourceCharacter;

        public void Show(CharacterStats sourceCharacter, UIAiCustomizerSelectedBehaviorButton source)
        {
            SourceCharacter = sourceCharacter;
            TitleLabel.text = GuiStringTable.Format(GuiStringTable.Strings.CharacterBehaviorSelectionTitle, GuiStringTable.GetText(sourceCharacter.GetClassTitleStringID()));
            // Activation comes after SourceCharacter is set, so the grid's enable handler sees the
            // new character.
            gameObject.SetActive(true);
            m_sourceSelectedBehaviorItem = source;
            // Clears the pick from an earlier opening, so pressing Accept without a new click
            // changes nothing.
            m_selectedBehavior = null;
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }

        protected override void OnyxStart()
        {
            base.OnyxStart();

            AcceptButton.onClick += OnAcceptClicked;
            CancelButton.onClick += OnCancelClicked;
        }

        public void OnScriptSelected(UIBehaviorPickerGridItem conditionalScript)
        {
            m_selectedBehavior = conditionalScript;
            // The pick is applied immediately, so the window closes without waiting for Accept.
            m_sourceSelectedBehaviorItem.SetBehavior(m_selectedBehavior.CustomBehavior);
            Hide();
        }

        private void OnAcceptClicked(GameObject go)
        {
            if (m_selectedBehavior != null)
            {
                m_sourceSelectedBehaviorItem.SetBehavior(m_selectedBehavior.CustomBehavior);
            }
            Hide();
        }

        void OnCancelClicked(GameObject go)
        {
            Hide();
        }

        private UIAiCustomizerSelectedBehaviorButton m_sourceSelectedBehaviorItem;
        /// <summary>
        /// Last clicked grid item, or null after Show; Accept checks it before using it.
        /// </summary>
        private UIBehaviorPickerGridItem m_selectedBehavior;
    }
}
