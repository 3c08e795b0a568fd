/*
 * Editor grids and their rows for building custom AI behaviors: a list of behaviors, the
 * conditional action sets of a behavior, the conditions of each set and the actions it runs. Each
 * grid derives from UIPopulator, calls Populate and then ActivateClone once per model entry, and
 * hands each row its model object plus a reference back to the grid. Rows pass delete, move and
 * duplicate clicks to that grid, which edits the shared list in place and rebuilds its rows. Edit
 * rights come from CanEdit on the current behavior of the UIAIBehaviorEditor singleton, which most
 * rows check to show or enable their controls. Rows write changes straight into the AIActionSet,
 * AIConditionalSet or AIConditionalActionSet they hold, and the grids keep the owner's own list
 * instances, so every edit lands in the model without a copy-back step.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Game.GameData;
using Game.UI;
using Onyx;
using TMPro;
using UnityEngine;

namespace Game.UI
{
    /// <summary>
    /// Row for one AIActionSet: an ability button with icon and tooltip, a targeting filter and a
    /// targeting preference (each with a button and a dropdown), and edit buttons forwarded to the
    /// owning UIBehaviorActionSetItemGrid.
    /// </summary>
    public class UIBehaviorActionSetGridItem : MonoBehaviour
    {
        public TextMeshPro NumberLabel;
        public UIMultiSpriteImageButton ActionButton;
        public UISprite ActionIcon;
        public UIMultiSpriteImageButton TargetFilterButton;
        public UIMultiSpriteImageButton TargetPreferenceButton;
        public UIDropdownMenu TargetingFilterDropdown;
        public UIDropdownMenu PreferenceDropdown;
        public List<UIEditButton> EditButtons; // It's important to serialize this list

        /// <summary>
        /// The model this row edits in place; SetActionSet must run before any handler or
        /// GetAbility, since they all read it.
        /// </summary>
        AIActionSet m_actionSet;

        /// <summary>
        /// Grid that owns this row; delete and move requests go to it, and it rebuilds every row
        /// afterwards.
        /// </summary>
        private UIBehaviorActionSetItemGrid m_parent;

        /// <summary>
        /// Handlers are attached once for the life of the component, and each one acts on whatever
        /// action set was last passed to SetActionSet.
        /// </summary>
        private void Awake()
        {
            ActionButton.onClick += OnAbilityButtonPressed;
            TargetFilterButton.onClick += OnTargetFilterButtonPressed;
            TargetPreferenceButton.onClick += OnTargetPreferenceButtonPressed;
            PreferenceDropdown.OnDropdownOptionChanged += OnPreferenceChanged;
            TargetingFilterDropdown.OnDropdownOptionChanged += OnTargetingFilterChanged;
            for (int i = 0; i < EditButtons.Count; ++i)
            {
                EditButtons[i].OnEditButtonClicked += OnEditButtonClicked;
            }
        }

        /// <summary>
        /// A package takes precedence: when a package reference is set, its base ability is
        /// returned; otherwise the plain ability reference is returned, which may itself be empty.
        /// </summary>
        public GenericAbilityGameData GetAbility()
        {
            return DataObject.IsNullOrEmpty(m_actionSet.AbilityPackageReference) ?
                m_actionSet.AbilityReference : m_actionSet.AbilityPackageReference.BaseAbilityReference;
        }

        /// <summary>
        /// Stores the grid and model, applies the current behavior's CanEdit to every control
        /// (disabling components and hiding the edit buttons), then fills the display through the
        /// package path or the plain ability path, using the same package test as GetAbility.
        /// </summary>
        public void SetActionSet(UIBehaviorActionSetItemGrid parent, AIActionSet actionSet)
        {
            m_parent = parent;
            m_actionSet = actionSet;
            ActionButton.enabled = UISingletonHudWindow<UIAIBehaviorEditor>.Instance.GetCurrentBehavior().CanEdit;
            TargetingFilterDropdown.Enabled = UISingletonHudWindow<UIAIBehaviorEditor>.Instance.GetCurrentBehavior().CanEdit;
            PreferenceDropdown.Enabled = UISingletonHudWindow<UIAIBehaviorEditor>.Instance.GetCurrentBehavior().CanEdit;
            TargetFilterButton.enabled = UISingletonHudWindow<UIAIBehaviorEditor>.Instance.GetCurrentBehavior().CanEdit;
            TargetPreferenceButton.enabled = UISingletonHudWindow<UIAIBehaviorEditor>.Instance.GetCurrentBehavior().CanEdit;
            for (int i = 0; i < EditButtons.Count; ++i)
            {
                EditButtons[i].gameObject.SetActive(UISingletonHudWindow<UIAIBehaviorEditor>.Instance.GetCurrentBehavior().CanEdit);
            }

            if (!DataObject.IsNullOrEmpty(actionSet.AbilityPackageReference))
            {
                SetAbilityPackage(actionSet.AbilityPackageReference);
            }
            else
            {
                SetAbility(actionSet.AbilityReference);
            }
        }

        /// <summary>
        /// The index is zero based and the label one based, so index 0 shows "1." and index 4 shows
        /// "5.".
        /// </summary>
        public void SetIndex(int index)
        {
            NumberLabel.text = (index + 1) + ".";
        }

        /// <summary>
        /// The grid passes whether it holds more than one entry, so a lone row gets its delete and
        /// move buttons disabled, while a button of Duplicate type keeps its state either way.
        /// </summary>
        public void SetNonDuplicateEditButtonsEnabled(bool enabled)
        {
            for (int i = 0; i < EditButtons.Count; ++i)
            {
                if (EditButtons[i].Type != UIEditButton.EditButtonType.Duplicate)
                {
                    EditButtons[i].SetEnabled(enabled);
                }
            }
        }
        
        /// <summary>
        /// Each of the three button handlers opens one picker window of the editor singleton and
        /// gives it this row.
        /// </summary>
        public void OnAbilityButtonPressed(object obj)
        {
            UISingletonHudWindow<UIAIBehaviorEditor>.Instance.AbilityListPickerWindow.Show(this);
        }

        public void OnTargetFilterButtonPressed(object obj)
        {
            UISingletonHudWindow<UIAIBehaviorEditor>.Instance.TargetFilterPickerWindow.Show(this);
        }

        public void OnTargetPreferenceButtonPressed(object obj)
        {
            UISingletonHudWindow<UIAIBehaviorEditor>.Instance.TargetPreferencePickerWindow.Show(this);
        }

        /// <summary>
        /// The handler detaches itself before doing anything, so it reacts to only one completion
        /// per subscription; a canceled or empty selection leaves the ability as it is, otherwise
        /// only the first selected ability is used, and the "as" cast turns a
        /// non-GenericAbilityGameData into null for SetAbility.
        /// </summary>
        void OnAbilitySelectionClosed(List<UnlockableAbility> selectedAbilities, UIAbilitySelectionManager.AbilitySelectionResult selectionResult)
        {
            UISingletonHudWindow<UIAbilitySelectionManager>.Instance.OnAbilitySelectionsComplete -= OnAbilitySelectionClosed;
            
            if (selectionResult != UIAbilitySelectionManager.AbilitySelectionResult.Canceled && selectedAbilities.Count > 0)
            {
                SetAbility(selectedAbilities[0].AddAbility as GenericAbilityGameData);
            }
        }

        /// <summary>
        /// If the manager maps the ability to a package, the package path takes over, so a package
        /// always wins over its base ability; otherwise the label, icon and tooltip are refreshed,
        /// and a null ability shows empty text and an empty sprite.
        /// </summary>
        public void SetAbility(GenericAbilityGameData genericAbilityGameData)
        {
            CustomAIAbilityPackageGameData abilityPackageData = CustomAIBehaviorManager.GetAbilityPackage(genericAbilityGameData);
            if (abilityPackageData != null)
            {
                SetAbilityPackage(abilityPackageData);
                return;
            }
            
            // Showing the action's own ability leaves the action as it is (a preset stays
            // unchanged); a new choice is stored and the targeting checked against it.
            if (m_actionSet.AbilityReference != genericAbilityGameData)
            {
                m_actionSet.SetAbility(genericAbilityGameData);
            }
            ActionButton.TextLabel.text = genericAbilityGameData != null ? genericAbilityGameData.GetDisplayName() : string.Empty;
            var sprite = genericAbilityGameData != null ? genericAbilityGameData.GetSpriteIcon() : SpriteKey.Empty;
            ActionIcon.spriteName = sprite.SpriteName;
            ActionIcon.atlas = sprite.Atlas;

            UITooltipContentTrigger tooltipContent = ResourceManager.GetOrAddComponent<UITooltipContentTrigger>(ActionButton.gameObject);
            tooltipContent.SetTooltipContent(genericAbilityGameData);
            
            // Filter options come from the ability, and preference options from the current
            // filter, so the filter must be settled first; both selections are read back from the
            // model after SetAbility so the display matches whatever the model kept.
            TargetingFilterDropdown.Options = CustomAIBehaviorManager.GetSupportedTargetingFiltersForAbility(genericAbilityGameData).ToArray();
            TargetingFilterDropdown.SelectedItem = m_actionSet.TargetingFilter;
            TargetFilterButton.TextLabel.text = m_actionSet.TargetingFilter.GetDisplayString();
            UITooltipContentTrigger filterTooltip = ResourceManager.GetOrAddComponent<UITooltipContentTrigger>(TargetFilterButton.gameObject);
            filterTooltip.SetTooltipContent(m_actionSet.TargetingFilter);
            PreferenceDropdown.Options = CustomAIBehaviorManager.GetSupportedTargetingPreferencesForTargetingType(m_actionSet.TargetingFilter).ToArray();
            PreferenceDropdown.SelectedItem = m_actionSet.TargetingPreference;
            TargetPreferenceButton.TextLabel.text = m_actionSet.TargetingPreference.GetDisplayString();
            UITooltipContentTrigger preferenceTooltip = ResourceManager.GetOrAddComponent<UITooltipContentTrigger>(TargetPreferenceButton.gameObject);
            preferenceTooltip.SetTooltipContent(m_actionSet.TargetingPreference);
        }

        /// <summary>
        /// Mirrors SetAbility for a package: the model is written only when the package differs,
        /// and the label, icon, tooltip and filter options are all taken from the package's base
        /// ability.
        /// </summary>
        public void SetAbilityPackage(CustomAIAbilityPackageGameData abilityPackageGameData)
        {
            if (m_actionSet.AbilityPackageReference != abilityPackageGameData)
            {
                m_actionSet.SetAbilityPackage(abilityPackageGameData);
            }
            ActionButton.TextLabel.text = abilityPackageGameData != null ? abilityPackageGameData.BaseAbilityReference.GetDisplayName() : string.Empty;
            var sprite = abilityPackageGameData != null ? abilityPackageGameData.BaseAbilityReference.GetSpriteIcon() : SpriteKey.Empty;
            ActionIcon.spriteName = sprite.SpriteName;
            ActionIcon.atlas = sprite.Atlas;

            UITooltipContentTrigger tooltipContent = ResourceManager.GetOrAddComponent<UITooltipContentTrigger>(ActionButton.gameObject);
            tooltipContent.SetTooltipContent(abilityPackageGameData.BaseAbilityReference);
            
            // As in SetAbility, preference options depend on the filter, so the filter dropdown is
            // refreshed before the preference dropdown.
            TargetingFilterDropdown.Options = CustomAIBehaviorManager.GetSupportedTargetingFiltersForAbility(abilityPackageGameData.BaseAbilityReference).ToArray();
            TargetingFilterDropdown.SelectedItem = m_actionSet.TargetingFilter;
            TargetFilterButton.TextLabel.text = m_actionSet.TargetingFilter.GetDisplayString();
            UITooltipContentTrigger filterTooltip = ResourceManager.GetOrAddComponent<UITooltipContentTrigger>(TargetFilterButton.gameObject);
            filterTooltip.SetTooltipContent(m_actionSet.TargetingFilter);
            PreferenceDropdown.Options = CustomAIBehaviorManager.GetSupportedTargetingPreferencesForTargetingType(m_actionSet.TargetingFilter).ToArray();
            PreferenceDropdown.SelectedItem = m_actionSet.TargetingPreference;
            TargetPreferenceButton.TextLabel.text = m_actionSet.TargetingPreference.GetDisplayString();
            UITooltipContentTrigger preferenceTooltip = ResourceManager.GetOrAddComponent<UITooltipContentTrigger>(TargetPreferenceButton.gameObject);
            preferenceTooltip.SetTooltipContent(m_actionSet.TargetingPreference);
        }

        /// <summary>
        /// The dropdown hands over an untyped option, cast here to a preference; the model is
        /// written and the display refreshed before ValidateTargetingData, so validation sees the
        /// newly chosen preference.
        /// </summary>
        public void OnPreferenceChanged(object preference)
        {
            m_actionSet.TargetingPreference = (AITargetingPreferenceGameData)preference;
            PreferenceDropdown.SelectedItem = m_actionSet.TargetingPreference;
            TargetPreferenceButton.TextLabel.text = m_actionSet.TargetingPreference.GetDisplayString();
            UITooltipContentTrigger preferenceTooltip = ResourceManager.GetOrAddComponent<UITooltipContentTrigger>(TargetPreferenceButton.gameObject);
            preferenceTooltip.SetTooltipContent(m_actionSet.TargetingPreference);

            m_actionSet.ValidateTargetingData();
        }

        /// <summary>
        /// The new filter is stored and validated before the preference options are rebuilt,
        /// because the allowed preferences depend on the filter and the preference shown is read
        /// from the model after validation may have changed it.
        /// </summary>
        public void OnTargetingFilterChanged(object newTargetingFilter)
        {
            m_actionSet.TargetingFilter = (CustomAITargetingFilterGameData)newTargetingFilter;
            TargetingFilterDropdown.SelectedItem = m_actionSet.TargetingFilter;
            TargetFilterButton.TextLabel.text = m_actionSet.TargetingFilter.GetDisplayString();
            UITooltipContentTrigger tooltip = ResourceManager.GetOrAddComponent<UITooltipContentTrigger>(TargetFilterButton.gameObject);
            tooltip.SetTooltipContent(m_actionSet.TargetingFilter);

            m_actionSet.ValidateTargetingData();
            PreferenceDropdown.Options = CustomAIBehaviorManager.GetSupportedTargetingPreferencesForTargetingType(m_actionSet.TargetingFilter).ToArray();
            PreferenceDropdown.SelectedItem = m_actionSet.TargetingPreference;
            TargetPreferenceButton.TextLabel.text = m_actionSet.TargetingPreference.GetDisplayString();
            UITooltipContentTrigger preferenceTooltip = ResourceManager.GetOrAddComponent<UITooltipContentTrigger>(TargetPreferenceButton.gameObject);
            preferenceTooltip.SetTooltipContent(m_actionSet.TargetingPreference);
        }
        
        /// <summary>
        /// Delete and both moves are handled here; any other button type, Duplicate included, does
        /// nothing on this row.
        /// </summary>
        void OnEditButtonClicked(UIEditButton.EditButtonType buttonType)
        {
            switch (buttonType)
            {
                case UIEditButton.EditButtonType.Delete:
                    Delete();
                    break;
                case UIEditButton.EditButtonType.MoveUp:
                    m_parent.MoveActionSetUp(m_actionSet);
                    break;
                case UIEditButton.EditButtonType.MoveDown:
                    m_parent.MoveActionSetDown(m_actionSet);
                    break;
            }
        }


        /// <summary>
        /// The grid keeps at least one action set, so deleting the only entry leaves the list
        /// unchanged and just rebuilds the rows.
        /// </summary>
        public void Delete()
        {
            m_parent.RemoveActionSet(m_actionSet);
        }
    }

}

namespace Game
{
    /// <summary>
    /// Grid of the action sets of one AIConditionalActionSet, with an add button that creates a new
    /// action set and opens the ability picker for it.
    /// </summary>
    public class UIBehaviorActionSetItemGrid : UI.UIPopulator
    {
        /// <summary>
        /// Owner of the action sets; a new action set takes its parent behavior, cooldown and
        /// movement setting from it.
        /// </summary>
        private AIConditionalActionSet m_conditionalActionSetParent;
        /// <summary>
        /// The owner's own ActionSets list, mutated in place by add, remove and move.
        /// </summary>
        private List<AIActionSet> m_actionSets;

        public UI.UIMultiSpriteImageButton AddButton;

        /// <summary>
        /// The base start runs first, then the add button is wired once.
        /// </summary>
        protected override void OnyxStart()
        {
            base.OnyxStart();
            AddButton.onClick += OnAddButtonClicked;
        }

        /// <summary>
        /// Rebuilds the rows from scratch: Populate resets the clones, then one row is activated
        /// per action set in list order and given its index for numbering, and the add button is
        /// shown only when the current behavior can be edited.
        /// </summary>
        public void SetActions(AIConditionalActionSet conditionalActionSet, List<AIActionSet> actionSets)
        {
            m_conditionalActionSetParent = conditionalActionSet;
            m_actionSets = actionSets;
            Populate();
            for (int i = 0; i < actionSets.Count; i++)
            {
                UI.UIBehaviorActionSetGridItem newItem = ActivateClone<UI.UIBehaviorActionSetGridItem>();
                newItem.SetActionSet(this, actionSets[i]);
                newItem.SetIndex(i);

                if (UI.UISingletonHudWindow<UI.UIAIBehaviorEditor>.Instance.GetCurrentBehavior().CanEdit)
                {
                    // With three action sets every row has delete and move enabled; with one they
                    // are disabled, so the last action set cannot be removed from the UI.
                    newItem.SetNonDuplicateEditButtonsEnabled(actionSets.Count > 1);
                }
            }

            AddButton.gameObject.SetActive(UI.UISingletonHudWindow<UI.UIAIBehaviorEditor>.Instance.GetCurrentBehavior().CanEdit);
        }

        /// <summary>
        /// Builds a new action set tied to the owner's parent behavior, gives it the first valid
        /// ability of the reference character when there is one, and copies the owner's cooldown
        /// and movement setting before appending it to the shared list.
        /// </summary>
        public void OnAddButtonClicked(GameObject go)
        {
            var newActionSet = new AIActionSet();
            newActionSet.SetParentBehavior(m_conditionalActionSetParent.ParentBehavior);
            if (UI.UISingletonHudWindow<UI.UIAIBehaviorEditor>.Instance.ValidAbilitiesToSelectFromReferenceCharacter.Count > 0)
            {
                newActionSet.SetAbility(UI.UISingletonHudWindow<UI.UIAIBehaviorEditor>.Instance.ValidAbilitiesToSelectFromReferenceCharacter[0]);
            }

            newActionSet.Cooldown = m_conditionalActionSetParent.Cooldown;
            newActionSet.AllowedMovementToTarget = m_conditionalActionSetParent.AllowedMovementToTarget;
            m_actionSets.Add(newActionSet);
            UI.UIBehaviorActionSetGridItem newItem = ActivateClone<UI.UIBehaviorActionSetGridItem>();
            newItem.SetActionSet(this, newActionSet);
            // The new set was just appended, so its index is Count - 1, e.g. 2 in a list that now
            // holds three entries.
            newItem.SetIndex(m_actionSets.IndexOf(newActionSet));
            // The rows are rebuilt from the updated list before the ability picker is opened on
            // the new row.
            SetActions(m_conditionalActionSetParent, m_actionSets);
            UI.UISingletonHudWindow<UI.UIAIBehaviorEditor>.Instance.AbilityListPickerWindow.Show(newItem, true);
        }

        /// <summary>
        /// List.Remove takes out the first matching entry; the count check keeps at least one
        /// entry, and the rows are rebuilt either way.
        /// </summary>
        public void RemoveActionSet(AIActionSet actionSet)
        {
            if (m_actionSets.Count > 1)
            {
                m_actionSets.Remove(actionSet);
            }
            SetActions(m_conditionalActionSetParent, m_actionSets);
        }

        /// <summary>
        /// Removes the entry and reinserts it one place earlier, clamped at 0: in [A, B, C] moving
        /// B gives index 1, removal leaves [A, C] and inserting at 0 gives [B, A, C]; moving A
        /// reinserts at 0 and leaves the order unchanged.
        /// </summary>
        public void MoveActionSetUp(AIActionSet actionSet)
        {
            int actionSetIndex = m_actionSets.IndexOf(actionSet);
            m_actionSets.Remove(actionSet);
            m_actionSets.Insert(Mathf.Max(0, actionSetIndex - 1), actionSet);
            SetActions(m_conditionalActionSetParent, m_actionSets);
        }

        /// <summary>
        /// The clamp uses the count after removal: in [A, B, C] moving B removes it to [A, C] and
        /// inserts at min(2, 2) = 2, giving [A, C, B]; moving C removes it to [A, B] and inserts at
        /// min(2, 3) = 2, so the order is unchanged.
        /// </summary>
        public void MoveActionSetDown(AIActionSet actionSet)
        {
            int actionSetIndex = m_actionSets.IndexOf(actionSet);
            m_actionSets.Remove(actionSet);
            m_actionSets.Insert(Mathf.Min(m_actionSets.Count, actionSetIndex + 1), actionSet);
            SetActions(m_conditionalActionSetParent, m_actionSets);
        }
    }

    /// <summary>
    /// Row for one AIConditionalActionSet: its name, a conditions grid, an actions grid, a cooldown
    /// field and a toggle for breaking engagement, with edit buttons forwarded to the owning grid.
    /// </summary>
    public class UIBehaviorConditionalActionSetGridItem : MonoBehaviour
    {
        private AIConditionalActionSet m_conditionalActionSet;
        private UIBehaviorConditionalActionSetItemGrid m_parent;
        /// <summary>
        /// Both nested grids receive the set's own lists in SetConditionalActionSet, so their edits
        /// go straight into this conditional action set.
        /// </summary>
        public UIBehaviorConditionalSetItemGrid ConditionalSetItemGrid;
        public UIBehaviorActionSetItemGrid ActionSetItemGrid;

        public TextMeshPro NameLabel;
        public UIMultiSpriteImageButton RenameButton;
        public List<UIEditButton> EditButtons; // It's important to serialize this list
        public UIMultiSpriteImageButton CanBreakEngagementToggle;
        public TMP_InputField CooldownField;

        /// <summary>
        /// End of editing and submit both go to the same handler, so a value is committed by either
        /// path; parsing again gives the same result, so committing twice does no harm.
        /// </summary>
        private void Start()
        {
            for (int i = 0; i < EditButtons.Count; ++i)
            {
                EditButtons[i].OnEditButtonClicked += OnEditButtonClicked;
            }

            RenameButton.onClick += OnRenameClicked;
            CanBreakEngagementToggle.onClick += OnBreakEngagementToggle;
            
            CooldownField.onEndEdit.AddListener(OnCooldownAccept);
            CooldownField.onSubmit.AddListener(OnCooldownAccept);
            
        }

        /// <summary>
        /// The toggle has only two meanings: on stores BreakEngagement and off stores
        /// MustStayInEngagement.
        /// </summary>
        void OnBreakEngagementToggle(GameObject sender)
        {
            m_conditionalActionSet.SetAllowedMovementToTarget(CanBreakEngagementToggle.ToggleState ? AllowedMovementToTargetType.BreakEngagement : AllowedMovementToTargetType.MustStayInEngagement);
        }

        void OnCooldownAccept(string value)
        {
            // The text is parsed with the current culture; input that is not an integer (a cleared
            // field included) keeps the cooldown and shows it again.
            int cooldown;
            if (Int32.TryParse(value, System.Globalization.NumberStyles.Integer, TextUtils.CurrentCulture, out cooldown))
            {
                m_conditionalActionSet.SetCooldown(cooldown);
            }
            else
            {
                CooldownField.text = m_conditionalActionSet.Cooldown.ToString();
            }
        }

        /// <summary>
        /// Fills the name, both nested grids, the cooldown text and the toggle from the model, then
        /// applies CanEdit by hiding the edit and rename buttons and disabling the cooldown field
        /// and toggle.
        /// </summary>
        public void SetConditionalActionSet(UIBehaviorConditionalActionSetItemGrid parent, AIConditionalActionSet conditionalActionSet)
        {
            m_parent = parent;
            m_conditionalActionSet = conditionalActionSet;
            NameLabel.text = m_conditionalActionSet.Name;

            ConditionalSetItemGrid.SetConditionals(conditionalActionSet.ConditionalSets);
            ActionSetItemGrid.SetActions(m_conditionalActionSet, conditionalActionSet.ActionSets);
            CooldownField.text = m_conditionalActionSet.Cooldown.ToString();
            CanBreakEngagementToggle.SetToggleState(m_conditionalActionSet.AllowedMovementToTarget == AllowedMovementToTargetType.BreakEngagement);

            for (int i = 0; i < EditButtons.Count; ++i)
            {
                EditButtons[i].gameObject.SetActive(UI.UISingletonHudWindow<UI.UIAIBehaviorEditor>.Instance.GetCurrentBehavior().CanEdit);
            }

            CooldownField.enabled = UISingletonHudWindow<UIAIBehaviorEditor>.Instance.GetCurrentBehavior().CanEdit;
            CanBreakEngagementToggle.enabled = UISingletonHudWindow<UIAIBehaviorEditor>.Instance.GetCurrentBehavior().CanEdit;
            RenameButton.gameObject.SetActive(UI.UISingletonHudWindow<UI.UIAIBehaviorEditor>.Instance.GetCurrentBehavior().CanEdit);
        }

        /// <summary>
        /// Same rule as the other rows: only buttons not of Duplicate type follow the flag.
        /// </summary>
        public void SetNonDuplicateEditButtonsEnabled(bool enabled)
        {
            for (int i = 0; i < EditButtons.Count; ++i)
            {
                if (EditButtons[i].Type != UIEditButton.EditButtonType.Duplicate)
                {
                    EditButtons[i].SetEnabled(enabled);
                }
            }
        }

        /// <summary>
        /// Subscribes to the editor's shared rename window and opens it with the current name as
        /// the starting text.
        /// </summary>
        void OnRenameClicked(GameObject sender)
        {
            UI.UISingletonHudWindow<UI.UIAIBehaviorEditor>.Instance.RenameWindow.OnRenameAccepted += OnRenameAccepted;
            UI.UISingletonHudWindow<UI.UIAIBehaviorEditor>.Instance.RenameWindow.Show(m_conditionalActionSet.Name);
        }

        /// <summary>
        /// Writes the accepted name into the model and the label.
        /// </summary>
        void OnRenameAccepted(string newName)
        {
            m_conditionalActionSet.Name = newName;
            NameLabel.text = newName;
        }

        /// <summary>
        /// All four edit types go to the owning grid, which holds the list of conditional action
        /// sets.
        /// </summary>
        void OnEditButtonClicked(UI.UIEditButton.EditButtonType buttonType)
        {
            switch (buttonType)
            {
                case UI.UIEditButton.EditButtonType.Delete:
                    m_parent.RemoveConditionalActionSet(m_conditionalActionSet);
                    break;
                case UI.UIEditButton.EditButtonType.MoveUp:
                    m_parent.MoveConditionalActionSetUp(m_conditionalActionSet);
                    break;
                case UI.UIEditButton.EditButtonType.MoveDown:
                    m_parent.MoveConditionalActionSetDown(m_conditionalActionSet);
                    break;
                case UI.UIEditButton.EditButtonType.Duplicate:
                    m_parent.DuplicateConditionalActionSetDown(m_conditionalActionSet);
                    break;

            }
        }
    }

    /// <summary>
    /// Grid of the conditions of one conditional action set, shown as rows joined by "and" labels,
    /// with an add button that creates a default condition.
    /// </summary>
    public class UIBehaviorConditionalSetItemGrid : UI.UIPopulator
    {
        /// <summary>
        /// The owner's own ConditionalSets list, edited in place.
        /// </summary>
        private List<AIConditionalSet> m_conditionalSets;

        public UI.UIMultiSpriteImageButton AddButton;

        protected override void OnyxStart()
        {
            base.OnyxStart();
            AddButton.onClick += OnAddButtonClicked;
        }

        /// <summary>
        /// Every row but the last shows the "and" label: with three conditions rows 0 and 1 show it
        /// and row 2 does not.
        /// </summary>
        public void SetConditionals(List<AIConditionalSet> conditionalSets)
        {
            m_conditionalSets = conditionalSets;
            Populate();
            for (int i = 0; i < m_conditionalSets.Count; i++)
            {
                UI.UIBehaviorConditionalSetGridItem newItem = ActivateClone<UI.UIBehaviorConditionalSetGridItem>();
                newItem.SetConditionalSet(this, m_conditionalSets[i], i != m_conditionalSets.Count - 1);

                if (UI.UISingletonHudWindow<UI.UIAIBehaviorEditor>.Instance.GetCurrentBehavior().CanEdit)
                {
                    // With a single condition its delete button is disabled, so the grid cannot be
                    // emptied through the UI.
                    newItem.SetNonDuplicateEditButtonsEnabled(m_conditionalSets.Count > 1);
                }
            }

            AddButton.gameObject.SetActive(UI.UISingletonHudWindow<UI.UIAIBehaviorEditor>.Instance.GetCurrentBehavior().CanEdit);
        }

        /// <summary>
        /// Appends a default condition, turns on the "and" label of the row that was last until
        /// now, adds and fills a row for the new condition, opens the script picker on it, and only
        /// then rebuilds all rows from the list; reading the previous last clone needs at least one
        /// active row.
        /// </summary>
        public void OnAddButtonClicked(GameObject go)
        {
            var newConditionSet = new AIConditionalSet();
            newConditionSet.InitDefault();
            m_conditionalSets.Add(newConditionSet);
            UI.UIBehaviorConditionalSetGridItem previouslyLastItem = m_clones[ActiveChildCount - 1].GetComponent<UI.UIBehaviorConditionalSetGridItem>();
            previouslyLastItem.AndLabel.gameObject.SetActive(true);
            UI.UIBehaviorConditionalSetGridItem newItem = ActivateClone<UI.UIBehaviorConditionalSetGridItem>();
            newItem.SetConditionalSet(this, newConditionSet, false);
            UI.UISingletonHudWindow<UI.UIAIBehaviorEditor>.Instance.ScriptPickerWindow.Show(newItem, true);
            SetConditionals(m_conditionalSets);
        }

        /// <summary>
        /// Replaces the list entry at the row's clone position, which relies on SetConditionals
        /// having created the rows in list order.
        /// </summary>
        public void UpdateConditionalScriptSet(UI.UIBehaviorConditionalSetGridItem source, AIConditionalSet newConditionalScriptSet)
        {
            int index = GetCloneIndex(source.gameObject);
            m_conditionalSets[index] = newConditionalScriptSet;
        }

        /// <summary>
        /// No minimum count is kept here; a lone row's delete button is disabled by SetConditionals
        /// instead.
        /// </summary>
        public void RemoveConditional(AIConditionalSet item)
        {
            m_conditionalSets.Remove(item);
            SetConditionals(m_conditionalSets);
        }

        /// <summary>
        /// The copy is appended at the end of the list rather than after its source, and the rows
        /// are then rebuilt.
        /// </summary>
        public void DuplicateConditional(AIConditionalSet item)
        {
            AIConditionalSet duplicate = item.Duplicate();
            m_conditionalSets.Add(duplicate);

            UI.UIBehaviorConditionalSetGridItem itemRepresentation = ActivateClone<UI.UIBehaviorConditionalSetGridItem>();
            itemRepresentation.SetConditionalSet(this, duplicate, false);
            SetConditionals(m_conditionalSets);
        }
    }

}

namespace Game.UI
{
    /// <summary>
    /// Row for one conditional script in the picker; a click reports this row to the picker window
    /// singleton.
    /// </summary>
    public class UIBehaviorConditionalScriptGridItem : MonoBehaviour
    {
        public UIMultiSpriteImageButton Button;

        /// <summary>
        /// Filled at runtime by SetConditionalScript and excluded from Unity serialization.
        /// </summary>
        [NonSerialized]
        public CustomAIConditionalScriptSetGameData ConditionalScriptData;

        private void Start()
        {
            Button.onClick += OnButtonClicked;
        }

        public void SetConditionalScript(CustomAIConditionalScriptSetGameData conditionalScriptData)
        {
            ConditionalScriptData = conditionalScriptData;
            Button.TextLabel.text = conditionalScriptData.GetDisplayName();
        }

        public void OnButtonClicked(GameObject go)
        {
            UIBehaviorConditionalScriptPickerWindow.Instance.OnScriptSelected(this);
        }
    }

    /// <summary>
    /// Lists every conditional script data object as a button each time the grid is enabled.
    /// </summary>
    public class UIBehaviorConditionalScriptItemGrid : UIPopulator
    {
        private List<CustomAIConditionalScriptSetGameData> m_conditionalScripts = new List<CustomAIConditionalScriptSetGameData>();

        /// <summary>
        /// The list is cleared before the query so repeated enables do not stack entries, then the
        /// rows are rebuilt one per script.
        /// </summary>
        protected override void OnyxEnable()
        {
            base.OnyxEnable();

            m_conditionalScripts.Clear();
            ResourceManager.GetGameDataObjects(m_conditionalScripts);
            Populate();

            for (int i = 0; i < m_conditionalScripts.Count; i++)
            {
                UIBehaviorConditionalScriptGridItem newItem = ActivateClone<UIBehaviorConditionalScriptGridItem>();
                newItem.SetConditionalScript(m_conditionalScripts[i]);
            }
        }
    }

    /// <summary>
    /// Row for one condition of a conditional action set; it serves as its own tooltip content,
    /// giving a name only.
    /// </summary>
    public class UIBehaviorConditionalSetGridItem : MonoBehaviour, IAbilityTooltipContent
    {
        private AIConditionalSet m_conditionalSet;
        private UIBehaviorConditionalSetItemGrid m_parent;

        public UIMultiSpriteImageButton ConditionalButton;
        public UIMultiSpriteImageButton NotButton;
        public TextMeshPro AndLabel;
        public List<UIEditButton> EditButtons; // It's important to serialize this list

        /// <summary>
        /// Wires the condition button's click and hover, the negation toggle and the edit buttons
        /// once for the life of the component.
        /// </summary>
        public void Start()
        {
            ConditionalButton.onClick += OnConditionalClicked;
            ConditionalButton.onTooltip += OnConditionalTooltip;
            NotButton.OnToggleStateChanged.Subscribe(OnNotButtonToggled);
            for (int i = 0; i < EditButtons.Count; ++i)
            {
                EditButtons[i].OnEditButtonClicked += OnEditButtonClicked;
            }
        }

        /// <summary>
        /// Shows the script name and the "and" label as the grid decides, syncs the negation toggle
        /// from the model, then applies CanEdit to the buttons.
        /// </summary>
        public void SetConditionalSet(UIBehaviorConditionalSetItemGrid parent, AIConditionalSet conditionalSet, bool showAnd)
        {
            m_parent = parent;
            m_conditionalSet = conditionalSet;
            ConditionalButton.TextLabel.text = m_conditionalSet.ConditionalSet.GetDisplayName();
            AndLabel.gameObject.SetActive(showAnd);
            RefreshNotButton();
            ConditionalButton.enabled = UISingletonHudWindow<UIAIBehaviorEditor>.Instance.GetCurrentBehavior().CanEdit;
            NotButton.enabled = UISingletonHudWindow<UIAIBehaviorEditor>.Instance.GetCurrentBehavior().CanEdit;
            for (int i = 0; i < EditButtons.Count; ++i)
            {
                EditButtons[i].gameObject.SetActive(UISingletonHudWindow<UIAIBehaviorEditor>.Instance.GetCurrentBehavior().CanEdit);
            }
        }

        /// <summary>
        /// Replaces the script in the model and refreshes the button text from it.
        /// </summary>
        public void SetConditional(CustomAIConditionalScriptSetGameData condtional)
        {
            m_conditionalSet.ConditionalSet = condtional;
            ConditionalButton.TextLabel.text = m_conditionalSet.ConditionalSet.GetDisplayName();
        }

        public void OnConditionalClicked(GameObject go)
        {
            UISingletonHudWindow<UIAIBehaviorEditor>.Instance.ScriptPickerWindow.Show(this);
        }

        /// <summary>
        /// Hovering shows a generic tooltip anchored on the button's child sprite with this row as
        /// content; leaving hides the shared tooltip.
        /// </summary>
        private void OnConditionalTooltip(GameObject go, bool over)
        {
            if (over)
            {
                UIBaseTooltip.GlobalShowGeneric(ConditionalButton.GetComponentInChildren<UISprite>(), this);
            }
            else
            {
                UIBaseTooltip.GlobalHide();
            }
        }

        /// <summary>
        /// Stores the toggle state in the model; RefreshNotButton does the reverse, from model to
        /// toggle.
        /// </summary>
        public void OnNotButtonToggled(UIMultiSpriteImageButton button, bool state)
        {
            m_conditionalSet.ShouldNotConditional = state;
        }

        public void SetNonDuplicateEditButtonsEnabled(bool enabled)
        {
            for (int i = 0; i < EditButtons.Count; ++i)
            {
                if (EditButtons[i].Type != UIEditButton.EditButtonType.Duplicate)
                {
                    EditButtons[i].SetEnabled(enabled);
                }
            }
        }

        private void RefreshNotButton()
        {
            NotButton.SetToggleState(m_conditionalSet.ShouldNotConditional);
        }

        /// <summary>
        /// Only Delete and Duplicate act here; the move types do nothing for conditions.
        /// </summary>
        void OnEditButtonClicked(UIEditButton.EditButtonType buttonType)
        {
            switch (buttonType)
            {
                case UIEditButton.EditButtonType.Delete:
                    Delete();
                    break;
                case UIEditButton.EditButtonType.Duplicate:
                    m_parent.DuplicateConditional(m_conditionalSet);
                    break;
            }
        }

        public void Delete()
        {
            m_parent.RemoveConditional(m_conditionalSet);
        }

        /// <summary>
        /// The gender argument is not used; the name comes from the CustomAI string table, keyed by
        /// the script's DisplayName.
        /// </summary>
        public string GetName(Gender gender)
        {
            return StringTableManager.GetText(StringTableType.CustomAI, m_conditionalSet.ConditionalSet.DisplayName);
        }

        /// <summary>
        /// The tooltip has no body and no icon, so only the name is shown.
        /// </summary>
        public string GetTooltipContent(GameObject owner, bool advancedMode)
        {
            return string.Empty;
        }

        public SpriteKey GetSpriteIcon()
        {
            return SpriteKey.Empty;
        }
    }
}

namespace Game
{
    /// <summary>
    /// Row in the list of behaviors: selects a behavior for editing and forwards delete and
    /// duplicate to the editor.
    /// </summary>
    public class UIBehaviorGridItem : MonoBehaviour
    {
        public UI.UIMultiSpriteImageButton Button;
        public List<UI.UIEditButton> EditButtons; // It's important to serialize this list
        public UISprite CannotEditSprite;

        /// <summary>
        /// Filled at runtime by SetBehavior and excluded from Unity serialization.
        /// </summary>
        [NonSerialized]
        public CustomAIBehavior Behavior;

        private void Start()
        {
            Button.onClick += OnBehaviorClicked;
            for (int i = 0; i < EditButtons.Count; ++i)
            {
                EditButtons[i].OnEditButtonClicked += OnEditButtonClicked;
            }
        }

        /// <summary>
        /// Only the Delete button follows CanEdit, so a behavior that cannot be edited can still be
        /// duplicated; the lock sprite is shown exactly when editing is not allowed.
        /// </summary>
        public void SetBehavior(CustomAIBehavior behavior)
        {
            Behavior = behavior;
            Button.TextLabel.text = Behavior.Name;
            for (int i = 0; i < EditButtons.Count; ++i)
            {
                if (EditButtons[i].Type == UI.UIEditButton.EditButtonType.Delete)
                {
                    EditButtons[i].gameObject.SetActive(behavior.CanEdit);
                }
            }

            CannotEditSprite.gameObject.SetActive(!behavior.CanEdit);
        }

        /// <summary>
        /// Makes this row's behavior the editor's current behavior, the one the other rows read
        /// CanEdit from.
        /// </summary>
        void OnBehaviorClicked(GameObject go)
        {
            UI.UISingletonHudWindow<UI.UIAIBehaviorEditor>.Instance.SetCurrentBehavior(Behavior);
        }

        /// <summary>
        /// Delete and Duplicate are handed to the editor singleton; other button types do nothing.
        /// </summary>
        void OnEditButtonClicked(UI.UIEditButton.EditButtonType buttonType)
        {
            switch (buttonType)
            {
                case UI.UIEditButton.EditButtonType.Delete:
                    UI.UISingletonHudWindow<UI.UIAIBehaviorEditor>.Instance.RemoveBehavior(Behavior);
                    break;
                case UI.UIEditButton.EditButtonType.Duplicate:
                    UI.UISingletonHudWindow<UI.UIAIBehaviorEditor>.Instance.CopyBehavior(Behavior);
                    break;
                   
            }
        }
    }

}
