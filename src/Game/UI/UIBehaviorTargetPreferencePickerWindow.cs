using UnityEngine;
using Onyx;
using Game.GameData;
using System.Collections.Generic;

namespace Game.UI
{
    /// <summary>
    /// A window used to show all the options for selecting the target priority type to be used by a custom behavior
    /// </summary>
    public class UIBehaviorTargetPreferencePickerWindow : SingletonBehavior<UIBehaviorTargetPreferencePickerWindow>
    {
        /// <summary>
        /// A button used to select which target priority type will be used in this window
        /// </summary>
        public UIMultiSpriteImageButton AcceptButton;
        public UIMultiSpriteImageButton CancelButton;

        // The target data the user selected
        public AITargetingPreferenceGameData TargetingPreferenceData;
        // The action set item that opened this window
        private UIBehaviorActionSetGridItem m_sourceActionSetItem;
        // The item that has been selected by the user
        private UIBehaviorTargetPreferenceGridItem m_selectedTargetPreference;

        public UIBehaviorTargetPreferencePickerWindow()
        {
        }

        /// <summary>
        /// Shows this window
        /// </summary>
        /// <param name="source">The action set item that wants to use this window to modify its target type.</param>
        public void Show(UIBehaviorActionSetGridItem source)
        {
            m_sourceActionSetItem = source;
            m_selectedTargetPreference = null;
            gameObject.SetActive(true);
        }

        /// <summary>
        /// Hides this instance.
        /// </summary>
        public void Hide()
        {
            gameObject.SetActive(false);
        }


        /// <summary>
        /// This override doesn't call base.OnyxStart, unlike the other picker windows.
        /// </summary>
        protected override void OnyxStart()
        {
            AcceptButton.onClick += OnAcceptClicked;
            CancelButton.onClick += OnCancelClicked;
        }


        /// <summary>
        /// Gets the list of supported targeting filters that this window will present to the user
        /// </summary>
        /// <returns>A list of supported targeting filters</returns>
        public List<CustomAITargetingFilterGameData> GetSupportedTargetingFilters()
        {
            // Returns targeting filters, not preferences, based on the source item's ability; Show
            // must come first.
            return CustomAIBehaviorManager.GetSupportedTargetingFiltersForAbility(m_sourceActionSetItem.GetAbility());
        }

        /// <summary>
        /// Called when [target preference selected].
        /// </summary>
        /// <param name="targetPreferenceData">The target preference data.</param>
        public void OnTargetPreferenceSelected(UIBehaviorTargetPreferenceGridItem targetPreferenceData)
        {
            m_selectedTargetPreference = targetPreferenceData;
            m_sourceActionSetItem.OnPreferenceChanged(targetPreferenceData.TargetPreferenceData);

            Hide();
        }

        #region Button Methods

        private void OnAcceptClicked(GameObject go)
        {
            // Applies only if a preference was clicked since Show, which clears
            // m_selectedTargetPreference.
            if (m_selectedTargetPreference != null)
                m_sourceActionSetItem.OnPreferenceChanged(m_selectedTargetPreference.TargetPreferenceData);
            Hide();
        }

        private void OnCancelClicked(GameObject go)
        {
            Hide();
        }
        #endregion //#region Button Methods
    }

}
