/*
 * Shows the display name of the parent slot's content in a label. For a missing or empty slot it
 * shows EmptyText when that string is valid, and an empty string otherwise.
 */
using TMPro;
using UnityEngine;

namespace Game.UI
{
    public class UIInventoryGridItemName : UIInventoryGridItemDependentBehavior
    {
        public TextMeshPro Label;

        [Tooltip("The text to use if the slot is empty.")]
        public DatabaseString EmptyText;

        protected override void OnyxAwake()
        {
            // Falls back to the TextMeshPro on the same GameObject when none is assigned in the
            // inspector.
            if (Label == null)
            {
                Label = GetComponent<TextMeshPro>();
            }
            base.OnyxAwake();
        }

        protected override void Reload(UIInventoryBaseGridItem item)
        {
            if (item && !item.IsEmpty)
            {
                Label.text = IDisplayNameUtilities.GetName(item.InspectableContent);
            }
            else if (EmptyText.IsValidString)
            {
                Label.text = EmptyText.GetText();
            }
            else
            {
                Label.text = string.Empty;
            }
        }
    }
}
