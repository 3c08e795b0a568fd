/*
 * Picks an AI targeting filter. Each grid item stores one CustomAITargetingFilterGameData, shows
 * its display string, and reports itself to the target type picker window singleton when clicked.
 * On each enable, the item grid asks that window for its supported filters and activates one item
 * for each.
 */
using Game.GameData;
using UnityEngine;

namespace Game.UI
{
    public class UIBehaviorTargetTypeGridItem : MonoBehaviour
    {
        public UIMultiSpriteImageButton Button;

        [System.NonSerialized]
        public CustomAITargetingFilterGameData TargetFilterData;

        private void Start()
        {
            Button.onClick += OnButtonClicked;
        }

        public void SetTargetingFilter(CustomAITargetingFilterGameData targetTypeData)
        {
            TargetFilterData = targetTypeData;
            // The filter must be non-null because its display string is read here.
            Button.TextLabel.text = targetTypeData.GetDisplayString();
        }

        public void OnButtonClicked(GameObject go)
        {
            UIBehaviorTargetTypePickerWindow.Instance.OnTargetFilterSelected(this);
        }
    }

    public class UIBehaviorTargetTypeItemGrid : UIPopulator
    {
        System.Collections.Generic.List<CustomAITargetingFilterGameData> m_targetingFilters = new System.Collections.Generic.List<CustomAITargetingFilterGameData>();

        protected override void OnyxEnable()
        {
            base.OnyxEnable();

            // The window's returned list replaces the field, so the empty list made at
            // construction is dropped on the first enable.
            m_targetingFilters = UIBehaviorTargetTypePickerWindow.Instance.GetSupportedTargetingFilters();

            Populate(0);

            for (int i = 0; i < m_targetingFilters.Count; ++i)
            {
                UIBehaviorTargetTypeGridItem gridItem = ActivateClone<UIBehaviorTargetTypeGridItem>();
                gridItem.SetTargetingFilter(m_targetingFilters[i]);
            }
        }
    }
}
