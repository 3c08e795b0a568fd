/*
 * Keeps a label showing the current page and page count of the assigned item grid, rewritten after
 * each reload of that grid.
 */
using TMPro;
using UnityEngine;

namespace Game.UI
{
    [RequireComponent(typeof(TextMeshPro))]
    public class UIInventoryItemGridPageLabel : MonoBehaviour
    {
        private TextMeshPro m_Label;

        public UIInventoryItemGrid ItemGrid;

        private void Awake()
        {
            m_Label = GetComponent<TextMeshPro>();
            if (ItemGrid != null)
            {
                // Subscribes only when ItemGrid is already assigned at Awake; an assignment made
                // later is not hooked.
                ItemGrid.OnPostReload += OnItemGridReloaded;
            }
        }

        private void OnDestroy()
        {
            if (ItemGrid != null)
            {
                ItemGrid.OnPostReload -= OnItemGridReloaded;
            }
            ComponentUtils.NullOutObjectReferences(this);
        }

        private void OnItemGridReloaded(UIInventoryItemGrid grid)
        {
            if (ItemGrid == grid)
            {
                // CurrentPage is shown one-based: page index 0 of 3 pages passes 1 and 3 to the
                // format.
                m_Label.text = GuiStringTable.Format(451, ItemGrid.CurrentPage + 1, ItemGrid.PageCount);
            }
        }
    }
}
