/*
 * Picks an AI targeting preference. Each grid item stores one AITargetingPreferenceGameData, shows
 * its display string, and reports itself to the preference picker window singleton when clicked.
 * On each enable, the item grid reloads all preference game data objects from ResourceManager and
 * activates one item per entry, in list order.
 */
using Game.GameData;
using UnityEngine;

namespace Game.UI
{
    public class UIBehaviorTargetPreferenceGridItem : MonoBehaviour
    {
        public UIMultiSpriteImageButton Button;

        [System.NonSerialized]
        public AITargetingPreferenceGameData TargetPreferenceData;

        private void Start()
        {
            Button.onClick += OnButtonClicked;
        }

        public void SetTargetPreference(AITargetingPreferenceGameData targetPreferenceData)
        {
            TargetPreferenceData = targetPreferenceData;
            // The data must be non-null because its display string is read here.
            Button.TextLabel.text = targetPreferenceData.GetDisplayString();
        }

        public void OnButtonClicked(GameObject go)
        {
            UIBehaviorTargetPreferencePickerWindow.Instance.OnTargetPreferenceSelected(this);
        }
    }

    public class UIBehaviorTargetPreferenceItemGrid : UIPopulator
    {
        System.Collections.Generic.List<AITargetingPreferenceGameData> m_targetingPreferences = new System.Collections.Generic.List<AITargetingPreferenceGameData>();

        protected override void OnyxEnable()
        {
            base.OnyxEnable();

            // The same list is reused on every enable, so it is cleared before being filled again.
            m_targetingPreferences.Clear();
            ResourceManager.GetGameDataObjects<AITargetingPreferenceGameData>(m_targetingPreferences);

            Populate(0);

            // One clone is made for each loaded preference, so an empty result leaves the grid
            // with no items.
            for (int i = 0; i < m_targetingPreferences.Count; ++i)
            {
                UIBehaviorTargetPreferenceGridItem gridItem = ActivateClone<UIBehaviorTargetPreferenceGridItem>();
                gridItem.SetTargetPreference(m_targetingPreferences[i]);
            }
        }
    }
}
