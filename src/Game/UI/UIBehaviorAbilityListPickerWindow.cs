using UnityEngine;
using Onyx;
using TMPro;
using Game;
using Game.GameData;

namespace Game.UI
{
    /// <summary>
    /// A window used to show all the abilities that can be picked when creating a custom behavior
    /// </summary>
    public class UIBehaviorAbilityListPickerWindow : SingletonBehavior<UIBehaviorAbilityListPickerWindow>
    {
        /// <summary>
        /// A button used to assign the abilities present in this picker
        /// </summary>
        public UIMultiSpriteImageButton AcceptButton;
        /// <summary>
        /// A button used to cancel the ability selection in this picker
        /// </summary>
        public UIMultiSpriteImageButton CancelButton;
        /// <summary>
        /// A grid holding the list of abilities that can be picked
        /// </summary>
        public UIBehaviorAbilityListItemGrid AbilityGrid;
        /// <summary>
        /// The ability that has been selected by the user
        /// </summary>
        public GenericAbilityGameData SelectedGenericAbility;

        private UIBehaviorActionSetGridItem m_sourceActionSetItem;
        private UIBehaviorAbilityListGridItem m_selectedAbility;
        private bool m_deleteActionSetOnCancel;

        public UIBehaviorAbilityListPickerWindow() { }

        /// <summary>
        /// Shows this window
        /// </summary>
        /// <param name="source">The action set item that wants to modify its ability</param>
        /// <param name="deleteActionSetOnCancel">Should the action set be deleted if the editor is cancel here?</param>
        public void Show(UIBehaviorActionSetGridItem source, bool deleteActionSetOnCancel = false)
        {
            gameObject.SetActive(true);
            m_sourceActionSetItem = source;
            // The selection is cleared on each show, including m_selectedAbility, which Accept uses.
            SelectedGenericAbility = null;
            m_selectedAbility = null;
            m_deleteActionSetOnCancel = deleteActionSetOnCancel;


            // The grid shows the editor's current list of abilities taken from the reference
            // character.
            AbilityGrid.SetAbilitiesToUse(UIAIBehaviorEditor.Instance.ValidAbilitiesToSelectFromReferenceCharacter);
        }

        /// <summary>
        /// Hide this instance.
        /// </summary>
        public void Hide()
        {
            Hide(true);
        }

        private void Hide(bool fromCancel)
        {
            if (fromCancel && m_deleteActionSetOnCancel)
            {
                m_sourceActionSetItem.Delete();
                // The flag is reset after deleting so a later Hide call, such as from the editor
                // closing, doesn't delete again.
                m_deleteActionSetOnCancel = false;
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
        /// Assigns the ability that the user has selected to be the ability that is used for the current action set.
        /// </summary>
        /// <param name="ability">The ability that the user has selected.</param>
        public void OnAbilitySelected(UIBehaviorAbilityListGridItem ability)
        {
            m_selectedAbility = ability;
            m_sourceActionSetItem.SetAbility(m_selectedAbility.Ability);

            Hide(false);
        }

        #region Button Methods

        private void OnAcceptClicked(GameObject go)
        {
            // Needs an ability to have been clicked in this session; until then m_selectedAbility
            // is null.
            if (m_selectedAbility == null)
                return;
            m_sourceActionSetItem.SetAbility(m_selectedAbility.Ability);

            Hide(false);
        }

        private void OnCancelClicked(GameObject go)
        {
            Hide(true);
        }
        #endregion //#region Button methods
    }
}
