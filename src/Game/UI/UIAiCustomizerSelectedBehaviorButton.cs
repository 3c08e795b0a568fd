/*
 * Shows and edits one numbered AI behavior slot for the character picked in the parent selector.
 * On awake, on enable and on every selection change, NotifySelectionChanged finds that character's
 * behavior settings and passes the entry at AIIndex to SetBehavior. It passes null instead when
 * there is no party member, no list, or the list is too short. SetBehavior updates the label and
 * up to two class icons, then writes the value back into the same settings slot. The behavior
 * button opens the picker window with this button as the source, and the picker later calls
 * SetBehavior. The delete button clears the slot by passing null.
 */
using Onyx;
using UnityEngine;

namespace Game.UI
{
    public class UIAiCustomizerSelectedBehaviorButton : UIParentSelectorListener<CharacterStats>
    {
        public UIMultiSpriteImageButton BehaviorButton;
        public UISprite ClassIcon;
        public UISprite ClassIcon2;
        public UIEditButton DeleteButton;
        /// <summary>
        /// Position in the settings' Behaviors list that this button reads and writes, so it must
        /// be below that list's Count for anything to be shown or stored.
        /// </summary>
        public int AIIndex;
        [System.NonSerialized]
        public CustomAIBehavior SelectedBehavior;

        /// <summary>
        /// Set only by NotifySelectionChanged, and null when nothing is selected or the character
        /// has no PartyMember; SetBehavior then updates the display but stores nothing.
        /// </summary>
        PartyMember m_selectedPartyMember;

        protected override void OnyxAwake()
        {
            base.OnyxAwake();

            BehaviorButton.onClick += OnBehaviorButtonPressed;
            DeleteButton.OnEditButtonClicked += OnDeleteClicked;

            // Syncs at once so the button shows the current character's slot before any selection
            // change arrives.
            NotifySelectionChanged(ParentSelector.SelectedObject);
        }

        protected override void OnyxEnable()
        {
            base.OnyxEnable();
            // Re-syncs on enable in case the selection changed while this object was disabled.
            NotifySelectionChanged(ParentSelector.SelectedObject);
        }

        public void OnBehaviorButtonPressed(object obj)
        {
            // Passes this button so the picker can call SetBehavior on it with the player's
            // choice.
            UIAiCustomizerManager.Instance.BehaviorPickerWindow.Show(ParentSelector.SelectedObject, this);
        }

        public void OnDeleteClicked(UIEditButton.EditButtonType type)
        {
            SetBehavior(null);
        }

        public void SetBehavior(CustomAIBehavior behavior)
        {
            if (behavior != null)
            {
                BehaviorButton.TextLabel.text = behavior.Name;
                // SupportedClasses[0] is read without a count check, so a non-null behavior must
                // list at least one class; classes past the second get no icon.
                Game.GameData.CharacterClassGameData temp = CustomGameDataLookup.GetCharacterClassGameDataObject(behavior.SupportedClasses[0]);
                // The sprite name is the icon path's file name without its extension; for example,
                // a path ending in "Icons/Fighter.png" gives "Fighter".
                ClassIcon.spriteName = System.IO.Path.GetFileNameWithoutExtension(temp.Icon);
                ClassIcon.gameObject.SetActive(true);
                if (behavior.SupportedClasses.Count > 1)
                {
                    temp = CustomGameDataLookup.GetCharacterClassGameDataObject(behavior.SupportedClasses[1]);
                    ClassIcon2.spriteName = System.IO.Path.GetFileNameWithoutExtension(temp.Icon);
                    ClassIcon2.gameObject.SetActive(true);
                }
                else
                {
                    ClassIcon2.gameObject.SetActive(false);
                }
            }
            else
            {
                BehaviorButton.TextLabel.text = GuiStringTable.GetText(GuiStringTable.Strings.CharacterSheetNoAIPreference);
                ClassIcon.gameObject.SetActive(false);
                ClassIcon2.gameObject.SetActive(false);
            }

            // Stored before the write-back so the field and the settings slot hold the same
            // behavior.
            SelectedBehavior = behavior;

            // Only stored when a party member is selected and its Behaviors list has more than
            // AIIndex entries, because the slot is written by index.
            if (m_selectedPartyMember)
            {
                UIAiCustomizerManager.PartyMemberBehaviorSettings settings = UIAiCustomizerManager.Instance.GetOrInitializePartyMemberBehaviorSettings(m_selectedPartyMember.GetComponent<CharacterStats>());
                if (settings.Behaviors != null && settings.Behaviors.Count > AIIndex)
                {
                    // Writing here means a pick from the picker or a delete changes the party
                    // member's settings immediately, not only the display.
                    settings.Behaviors[AIIndex] = behavior;
                }
            }
        }


        protected override void NotifySelectionChanged(CharacterStats stats)
        {
            if (!stats)
            {
                m_selectedPartyMember = null;
                return;
            }

            // A CharacterStats without a PartyMember component leaves this null and the slot is
            // shown as empty.
            m_selectedPartyMember = stats.GetComponent<PartyMember>();

            if (m_selectedPartyMember)
            {
                UIAiCustomizerManager.PartyMemberBehaviorSettings settings = UIAiCustomizerManager.Instance.GetOrInitializePartyMemberBehaviorSettings(stats);
                // For example, AIIndex 2 with a Count of 2 fails this check, and the button shows
                // the no-preference text.
                if (settings.Behaviors != null && settings.Behaviors.Count > AIIndex)
                {
                    CustomAIBehavior behavior = settings.Behaviors[AIIndex];
                    if (behavior != null)
                    {
                        // SetBehavior also writes the value back into the slot it was just read
                        // from, so nothing changes in the settings.
                        SetBehavior(behavior);
                    }
                    else
                    {
                        SetBehavior(null);
                    }
                }
                else
                {
                    SetBehavior(null);
                }
            }
            else
            {
                SetBehavior(null);
            }
        }
    }
}
