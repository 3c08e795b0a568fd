using UnityEngine;
using Onyx;
using Game;
using Game.GameData;
using System.Collections.Generic;

namespace Game.UI
{
    /// <summary>
    /// A window used to show all the options for selecting the targeting type of a custom behavior
    /// </summary>
    public class UIBehaviorTargetTypePickerWindow : SingletonBehavior<UIBehaviorTargetTypePickerWindow>
    {
        /// <summary>
        /// A button to select the target type with
        /// </summary>
        public UIMultiSpriteImageButton AcceptButton;
        public UIMultiSpriteImageButton CancelButton;

        // Stores the target type that was selected by the user
        public CustomAITargetingFilterGameData TargetingTypeData;
        // The action set item that opened this window
        private UIBehaviorActionSetGridItem m_sourceActionSetItem;
        // The item that has been selected by the user
        private UIBehaviorTargetTypeGridItem m_selectedTargetFilter;

        public UIBehaviorTargetTypePickerWindow()
        {
        }

        /// <summary>
        /// Shows this window
        /// </summary>
        /// <param name="source">The actionset item that wants to use this window to modify its target type</param>
        public void Show(UIBehaviorActionSetGridItem source)
        {
            // This window has no delete-on-cancel option; cancelling leaves the action set as it
            // is.
            m_sourceActionSetItem = source;
            m_selectedTargetFilter = null;
            gameObject.SetActive(true);
        }

        /// <summary>
        /// Hides this instance.
        /// </summary>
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

        /// <summary>
        /// Gets the list of supported targeting filters that this window will present to the user
        /// </summary>
        /// <returns>A list of supported targeting filters</returns>
        public List<CustomAITargetingFilterGameData> GetSupportedTargetingFilters()
        {
            // The filters depend on the source item's current ability, so Show must be called
            // before this.
            return CustomAIBehaviorManager.GetSupportedTargetingFiltersForAbility(m_sourceActionSetItem.GetAbility());
        }

        /// <summary>
        /// Called when [target filter selected].
        /// </summary>
        /// <param name="targetTypeData">The target type data.</param>
        public void OnTargetFilterSelected(UIBehaviorTargetTypeGridItem targetTypeData)
        {
            m_selectedTargetFilter = targetTypeData;
            m_sourceActionSetItem.OnTargetingFilterChanged(targetTypeData.TargetFilterData);

            Hide();
        }

        #region Button Methods

        private void OnAcceptClicked(GameObject go)
        {
            // Applies only if a filter was clicked since Show, which clears m_selectedTargetFilter.
            if (m_selectedTargetFilter != null)
            {
                m_sourceActionSetItem.OnTargetingFilterChanged(m_selectedTargetFilter.TargetFilterData);
            }

            Hide();
        }

        private void OnCancelClicked(GameObject go)
        {
            Hide();
        }
        #endregion //#region Button Methods
    }

}
