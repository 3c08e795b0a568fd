using UnityEngine;
using System.Collections.Generic;
using Onyx;
using TMPro;
using Game;
using Game.GameData;



namespace Game.UI
{
    /// <summary>
    /// Window that allows users to edit custom AI behaviors that they have determined should be applied to characters in the game
    /// </summary>
    public class UIAIBehaviorEditor : UISingletonHudWindow<UIAIBehaviorEditor>, ISelectAnObjectMutable<CharacterStats>, ISelectAnObjectMutable<CharacterClassGameData>, ISelectAnObject<CharacterStats>, Onyx.IMonoBehaviour, ISelectAnObject<CharacterClassGameData>
    {
        /// <summary>
        /// A grid containing all the different AI behaviors that we have
        /// </summary>
        public UIBehaviorsItemGrid CustomBehaviorsGrid;
        /// <summary>
        /// A grid containing all the ConditionalActionSets used by the current behavior
        /// </summary>
        public UIBehaviorConditionalActionSetItemGrid ConditionalActionSetGrid;
        /// <summary>
        /// The popup used to select a conditional script
        /// </summary>
        public UIBehaviorConditionalScriptPickerWindow ScriptPickerWindow;
        /// <summary>
        /// The popup used to select an ability
        /// </summary>
        public UIBehaviorAbilityListPickerWindow AbilityListPickerWindow;
        /// <summary>
        /// The popup used to select the type of the target
        /// </summary>
        public UIBehaviorTargetTypePickerWindow TargetFilterPickerWindow;
        /// <summary>
        /// The popup used to select which potential target to go after
        /// </summary>
        public UIBehaviorTargetPreferencePickerWindow TargetPreferencePickerWindow;
        /// <summary>
        /// The window used to rename behaviors
        /// </summary>
        public UIBehaviorEditorRenameWindow RenameWindow;
        /// <summary>
        /// A button to save the current behavior
        /// </summary>
        public UIMultiSpriteImageButton ButtonSave;
        /// <summary>
        /// A button to revert the changes in the behavior window
        /// </summary>
        public UIMultiSpriteImageButton ButtonCancel;

        #region Private Data


        /// <summary>
        /// The current AI Behaviors the user can edit
        /// </summary>
        List<CustomAIBehavior> Behaviors;
        /// <summary>
        /// The AI Behavior the user is currently viewing in the editor
        /// </summary>
        CustomAIBehavior m_currentBehavior;
        /// <summary>
        /// What is the character class the user is currently viewing behaviors for?
        /// </summary>
        CharacterClassGameData m_currentClassFilter;
        /// <summary>
        /// What is the second character class the user is currently viewing behaviors for?
        /// </summary>
        CharacterClassGameData m_currentClassFilter2;
        /// <summary>
        /// A label used for displaying which class filter we are looking at
        /// </summary>
        public TextMeshPro BehaviorsLabel;
        /// <summary>
        /// A label used for displaying what the name of the current behavior is
        /// </summary>
        public TextMeshPro CurrentBehaviorNameLabel;
        /// <summary>
        /// A button used for renaming behaviors
        /// </summary>
        public UIMultiSpriteImageButton RenameBehaviorButton;
        /// <summary>
        /// The character reference to use abilities from when generating options
        /// </summary>
        [System.NonSerialized]
        public CharacterStats CurrentCharacterReference;
        /// <summary>
        /// A list of abilities that are valid to select from the reference character
        /// </summary>
        public List<GenericAbilityGameData> ValidAbilitiesToSelectFromReferenceCharacter = new List<GenericAbilityGameData>();

        OnyxEvent m_onSelectedCharacterChanged = new OnyxEvent();
        OnyxEvent m_onSelectedClassChanged = new OnyxEvent();

        #endregion

        #region Getters
        OnyxEvent ISelectAnObject<CharacterStats>.OnSelectedObjectChanged
        {
            get { return m_onSelectedCharacterChanged; }
        }
        OnyxEvent ISelectAnObject<CharacterClassGameData>.OnSelectedObjectChanged
        {
            get { return m_onSelectedClassChanged; }
        }

        CharacterStats ISelectAnObject<CharacterStats>.SelectedObject 
        {
            get { return CurrentCharacterReference; }
        } 
        CharacterStats ISelectAnObjectMutable<CharacterStats>.SelectedObject
        {
            get { return CurrentCharacterReference; }
            set
            {
                CurrentCharacterReference = value;
                // Assigning null only clears the reference; the class filter, ability list and
                // event are left as they were.
                if (CurrentCharacterReference != null)
                {
                    CharacterClass primaryClass = CharacterClass.None;
                    CharacterClass secondaryClass = CharacterClass.None;

                    // We need to set the class filter, since characters may have multiple classes.
                    foreach (CharacterClass charClass in CurrentCharacterReference.GetClassesByLevelDescending())
                    {
                        if (primaryClass == CharacterClass.None)
                        {
                            primaryClass = charClass;
                        }
                        else if (secondaryClass == CharacterClass.None)
                        {
                            secondaryClass = charClass;
                            break;
                        }
                    }

                    // The filter is set before the ability list is rebuilt, so listeners on the
                    // class event still see the previous character's abilities.
                    SetClassFilter(primaryClass, secondaryClass);

                    // Update the list of valid abilities that can be added to the behavior
                    ValidAbilitiesToSelectFromReferenceCharacter.Clear();
                    // Only abilities that are neither hidden from the UI nor passive/modal can be
                    // picked, and the pickers and add buttons read this list.
                    foreach (GenericAbility genericAbility in CurrentCharacterReference.AbilityList.Abilities)
                    {
                        if (!genericAbility.GenericAbilityData.HideFromUI && !genericAbility.IsPassiveOrModal)
                        {
                            ValidAbilitiesToSelectFromReferenceCharacter.Add(genericAbility.GenericAbilityData);
                        }
                    }

                    // Fires only for a non-null character, after both the filter and the ability
                    // list are updated.
                    m_onSelectedCharacterChanged.Trigger();
                }
            }
        }

        CharacterClassGameData ISelectAnObject<CharacterClassGameData>.SelectedObject
        {
            get { return m_currentClassFilter; }
        }
        CharacterClassGameData ISelectAnObjectMutable<CharacterClassGameData>.SelectedObject
        {
            get { return m_currentClassFilter; }
            // Goes through SetClassFilter with no second class, so the secondary filter falls back
            // to None.
            set { SetClassFilter(value.Type); }
        }

#endregion // #region Getters

        #region Unity
        protected override void OnyxStart()
        {
            base.OnyxStart();

            ButtonSave.onClick += OnSave;
            ButtonCancel.onClick += OnCancel;
            RenameBehaviorButton.onClick += OnRenameClicked;
        }

        protected override void OnyxUpdate()
        {
            base.OnyxUpdate();

            // Escape closes the topmost open popup first, in this fixed order, and only closes the
            // editor itself when no popup is open.
            if (IsVisible && GameInput.GetControlDown(MappedControl.CLOSE_WINDOW))
            {
                // ESCAPE was clicked
                GameInput.HandleAllKeys();
                
                if (ScriptPickerWindow.gameObject.activeInHierarchy)
                {
                    ScriptPickerWindow.Hide();
                }
                else if (AbilityListPickerWindow.gameObject.activeInHierarchy)
                {
                    AbilityListPickerWindow.Hide();
                }
                else if (TargetFilterPickerWindow.gameObject.activeInHierarchy)
                {
                    TargetFilterPickerWindow.Hide();
                }
                else if (TargetPreferencePickerWindow.gameObject.activeInHierarchy)
                {
                    TargetPreferencePickerWindow.Hide();
                }
                else if (RenameWindow.gameObject.activeInHierarchy)
                {
                    RenameWindow.Hide();
                }
                else
                {
                    // Close this window and bring up the main AI customizer window
                    HideWindow();
                    // HideWindow passes through Hide, which also shows the customizer window, so
                    // it is asked to show twice on this path.
                    UIAiCustomizerManager.Instance.ShowWindow();
                }
            }
        }
#endregion //#region Unity


        // Button event fired on cancel
        private void OnCancel(GameObject sender)
        {
            // Cancel still goes through Hide, which regenerates and saves every behavior, so edits
            // are not rolled back here.
            HideWindow();
        }

        // Button event fired on save
        private void OnSave(GameObject sender)
        {
            HideWindow();
        }

        protected override void Show()
        {
            base.Show();

            // Load the list of behaviors.
            Behaviors = CustomAIBehaviorManager.CustomAIBehaviors;

            // Just jump to the first one
            SetClassFilter(CharacterClass.Fighter);
        }


        /// <summary>
        /// Called to hide this UI Window and save the changes to the AI behaviors.
        /// </summary>
        /// <param name="forced">Whether the window is being hidden forcibly</param>
        protected override bool Hide(bool forced)
        {
            // Save the file
            CustomAIBehaviorManager.RegenerateDecisionTrees();
            // Decision trees are regenerated before saving, so the saved data and the running AI
            // match what was edited.
            CustomAIBehaviorManager.SaveAllCustomBehaviors();

            // Hide any popups
            ScriptPickerWindow.Hide();
            AbilityListPickerWindow.Hide();
            TargetFilterPickerWindow.Hide();
            TargetPreferencePickerWindow.Hide();
            RenameWindow.Hide();
            // The character reference is dropped on hide, so the next character has to be set
            // again after showing.
            CurrentCharacterReference = null;

            bool returnValue = base.Hide(forced);
            UIAiCustomizerManager.Instance.ShowWindow();
            return returnValue;
        }

        /// <summary>
        /// Gets the AI Behavior currently being edited by the user
        /// </summary>
        /// <returns>The currently active AI Behavior being edited by the user</returns>
        public CustomAIBehavior GetCurrentBehavior()
        {
            return m_currentBehavior;
        }

        /// <summary>
        /// Start the renaming process
        /// </summary>
        /// <param name="sender">the sender.</param>
        private void OnRenameClicked(GameObject sender)
        {
            // The handler is added on every click; Hide and AcceptName clear the event, which
            // keeps it from piling up across renames.
            UIAIBehaviorEditor.Instance.RenameWindow.OnRenameAccepted += OnRenameAccepted;
            UIAIBehaviorEditor.Instance.RenameWindow.Show(m_currentBehavior.Name);
        }

        /// <summary>
        /// Completes the renaming process with the specified new name being filled in.
        /// </summary>
        /// <param name="newName">The new name.</param>
        private void OnRenameAccepted(string newName)
        {
            m_currentBehavior.Name = newName;
            CurrentBehaviorNameLabel.text = newName;
            // The behavior is captured first because SetBehaviors resets the current behavior to
            // the first match in the grid.
            CustomAIBehavior curBehavior = m_currentBehavior;

            // The grid is rebuilt so the item shows the new name, then the renamed behavior is
            // selected again.
            CustomBehaviorsGrid.SetBehaviors(Behaviors, m_currentClassFilter, m_currentClassFilter2);
            SetCurrentBehavior(curBehavior);
        }

        /// <summary>
        /// Sets the currently active custom AI behavior that the user is editing and immediately populates ui elements that reference said AI behavior
        /// </summary>
        /// <param name="behavior">The custom AI behavior to set as the currently active behavior</param>
        public void SetCurrentBehavior(CustomAIBehavior behavior)
        {
            m_currentBehavior = behavior;
            ConditionalActionSetGrid.SetConditionalActionSets(behavior, behavior == null ? null : behavior.ConditionalActionSets);
            CurrentBehaviorNameLabel.text = behavior == null ? "tpSelect A Behavior" : behavior.Name;
            // Rename is offered only for editable behaviors; base behaviors have to be copied
            // first.
            RenameBehaviorButton.gameObject.SetActive(behavior != null && behavior.CanEdit);

            CustomBehaviorsGrid.SetActiveBehavior(behavior);
        }

        /// <summary>
        /// Removes the specified behavior from the UI and the CustomAiBehaviorGameData, also deleting the underlying objects
        /// </summary>
        /// <param name="behavior">The behavior to remove.</param>
        public void RemoveBehavior(CustomAIBehavior behavior)
        {
            // Remove from the CustomAiBehaviorGameData list
            Behaviors.Remove(behavior);

            // Refresh the UI
            CustomBehaviorsGrid.SetBehaviors(Behaviors, m_currentClassFilter, m_currentClassFilter2);

            // Grab another behavior to show instead.
            if (m_currentBehavior == behavior)
            {
                // The fallback is the first behavior in the whole list, which may not match the
                // current class filter.
                if (Behaviors.Count > 0)
                {
                    SetCurrentBehavior(Behaviors[0]);
                }
                else
                {
                    SetCurrentBehavior(null);
                }
            }

            // Delete runs last, after the UI no longer points at this behavior.
            behavior.Delete();
        }

        /// <summary>
        /// Copies the specified custom behavior and adds it to the copied behaviors list.
        /// This ensures the user doesn't permanently delete it if they just wanted to view the starting behavior
        /// </summary>
        /// <param name="behavior">The behavior to copy.</param>
        public void CopyBehavior(CustomAIBehavior behavior)
        {
            // Make a copy so the user can't edit the base behaviors
            CustomAIBehavior derivedBehavior = behavior.Duplicate();
            // The copy goes to the end of the list, and the grid rebuild below selects its first
            // match before the copy is selected explicitly.
            Behaviors.Add(derivedBehavior);

            CustomBehaviorsGrid.SetBehaviors(Behaviors, m_currentClassFilter, m_currentClassFilter2);
            SetCurrentBehavior(derivedBehavior);
        }

        /// <summary>
        /// Sets the class filter to the specified character class for displaying custom AI behaviors.
        /// </summary>
        /// <param name="characterClass">The character class to display.</param>
        /// <param name="characterClass2">The second character class to display.</param>
        public void SetClassFilter(CharacterClass characterClass, CharacterClass characterClass2 = CharacterClass.None)
        {
            // With the default None as the second class, the lookup result for None decides
            // whether a hybrid title is used.
            m_currentClassFilter = CustomGameDataLookup.GetCharacterClassGameDataObject(characterClass);
            m_currentClassFilter2 = CustomGameDataLookup.GetCharacterClassGameDataObject(characterClass2);

            // Events
            if (m_currentClassFilter != null)
            {
                // Listeners are told only when the primary class resolves to game data.
                m_onSelectedClassChanged.Trigger();
            }

            // The grid filters on the raw enum values, and a behavior matches if it supports
            // either class.
            CustomBehaviorsGrid.SetBehaviors(Behaviors, characterClass, characterClass2);
            // A single class shows its own display name; two classes show the hybrid title for
            // that pair. The ID is passed through string 3079 as its format argument.
            int cid = (m_currentClassFilter2 == CharacterClass.None ? 
                m_currentClassFilter.DisplayName : 
                CharacterProgressionGameData.Instance.GetHybridClassTitleID(characterClass, characterClass2));
            BehaviorsLabel.text = string.Format(GuiStringTable.GetText(3079), GuiStringTable.GetText(cid));
        }
#region Onyx.MonoBehaviour

        bool Onyx.IMonoBehaviour.enabled
        {
            set { base.enabled = value; }
            get { return base.enabled; }
        }

        string Onyx.IMonoBehaviour.name
        {
            set { base.name = value; }
            get { return base.name; }
        }

        GameObject Onyx.IMonoBehaviour.gameObject
        {
            get { return base.gameObject; }
        }

        Transform Onyx.IMonoBehaviour.transform
        {
            get { return base.transform; }
        }

#endregion // #region Onyx.MonoBehaviour
    }


}
