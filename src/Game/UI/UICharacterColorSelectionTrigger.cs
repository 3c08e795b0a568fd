/*
 * When clicked, opens the singleton color picker for the parent selection. A creation character
 * takes priority over an instance character, and nothing happens if neither selector has a
 * selection.
 */
using Onyx;
using UnityEngine;

namespace Game.UI
{
    /// <summary>
    /// When this object is clicked, shows the Color Selection window for the selected character.
    /// </summary>
    [ClassTooltip("When this object is clicked, shows the Color Selection window for the selected character.")]
    public class UICharacterColorSelectionTrigger : UIParentCharacterSelectorListener
    {
        #region OnyxBehavior API
        void OnClick()
        {
            if (ParentCreationSelector != null && ParentCreationSelector.SelectedObject != null)
            {
                UICharacterColorPickerManager.Instance.ShowWindow(ParentCreationSelector.SelectedObject);
                // Returning here makes sure only one ShowWindow overload runs per click.
                return;
            }
            if (ParentInstanceSelector != null && ParentInstanceSelector.SelectedObject != null)
            {
                UICharacterColorPickerManager.Instance.ShowWindow(ParentInstanceSelector.SelectedObject);
                return;
            }
        }
        #endregion
    }
}
