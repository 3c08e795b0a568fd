using UnityEngine;
using Onyx;
using Game;
using TMPro;
using Game.GameData;

namespace Game.UI
{
    /// <summary>
    /// A window used to show all the options for picking a conditional script to assign to a conditional action set
    /// </summary>
    public class UIBehaviorConditionalScriptPickerWindow : SingletonBehavior<UIBehaviorConditionalScriptPickerWindow>
    {
        /// <summary>
        /// A button used to select the script/accept the changes
        /// </summary>
        public UIMultiSpriteImageButton AcceptButton;
        /// <summary>
        /// A button used to cancel the changes
        /// </summary>
        public UIMultiSpriteImageButton CancelButton;

        // The conditional script that has been selected
        public CustomAIConditionalScriptSetGameData SelectedConditionalScript;
        // The conditional set item that opened this window
        private UIBehaviorConditionalSetGridItem m_sourceConditionalSetItem;
        // The script set the user has selected
        private UIBehaviorConditionalScriptGridItem m_selectedScript;
        // Should the conditional be deleted on cancel?
        private bool m_deleteConditionalOnCancel;

        public UIBehaviorConditionalScriptPickerWindow()
        {
        }

		/// <summary>
		/// Shows this window
        /// </summary>
        /// <param name="source">The conditional set item that wants to use this window to select a script</param>
        /// <param name="deleteConditionalOnCancel">Should the conditional script be deleted if the editor is cancelled here?</param>
        public void Show(UIBehaviorConditionalSetGridItem source, bool deleteConditionalOnCancel = false)
        {
            // The source and delete flag are replaced on every show; cancel acts on whichever
            // source opened the window last.
            gameObject.SetActive(true);
            m_sourceConditionalSetItem = source;
            m_deleteConditionalOnCancel = deleteConditionalOnCancel;
            m_selectedScript = null;
        }

        /// <summary>
        /// Hides this instance.
        /// </summary>
        public void Hide()
        {
            Hide(true);
        }

        private void Hide(bool fromCancel)
        {
            // Only a cancel removes a conditional that was added just for this pick; choosing a
            // script keeps it.
            if (fromCancel && m_deleteConditionalOnCancel)
            {
                m_sourceConditionalSetItem.Delete();
                m_deleteConditionalOnCancel = false;
            }

            gameObject.SetActive(false);
        }


        protected override void OnyxStart()
        {
            base.OnyxStart();
            AcceptButton.onClick += OnAcceptClicked;
            CancelButton.onClick += OnCancelClicked;
        }

        /// <summary>
        /// Called when a script is selected.
        /// </summary>
        /// <param name="conditionalScript">The conditional script that is selected.</param>
        public void OnScriptSelected(UIBehaviorConditionalScriptGridItem conditionalScript)
        {
            m_selectedScript = conditionalScript;
            // A choice is applied at once and closes the window.
            m_sourceConditionalSetItem.SetConditional(m_selectedScript.ConditionalScriptData);

            Hide(false);
        }
        
        #region Button Methods

        private void OnAcceptClicked(GameObject go)
        {
            // Applies only if a script was picked since Show, which clears m_selectedScript.
            if (m_selectedScript == null)
            {
                return;
            }
            m_sourceConditionalSetItem.SetConditional(m_selectedScript.ConditionalScriptData);

            Hide(false);
        }

        private void OnCancelClicked(GameObject go)
        {
            // Hide(true) deletes a conditional that was added just for this pick.
            Hide(true);
        }
        #endregion //#region Button Methods
    }

}
