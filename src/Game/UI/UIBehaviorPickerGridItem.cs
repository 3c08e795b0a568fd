/*
 * A picker grid button that holds one CustomAIBehavior and shows its name as the label. On click
 * it hands itself to the picker window singleton, which applies its behavior to the slot that
 * opened the picker.
 */
using UnityEngine;

namespace Game.UI
{
    public class UIBehaviorPickerGridItem : MonoBehaviour
    {
        public UIMultiSpriteImageButton Button;

        [System.NonSerialized]
        public CustomAIBehavior CustomBehavior;

        private void Start()
        {
            Button.onClick += OnButtonClicked;
        }

        public void SetBehavior(CustomAIBehavior behavior)
        {
            CustomBehavior = behavior;
            // The behavior must be non-null because its Name is read here.
            Button.TextLabel.text = behavior.Name;
        }

        public void OnButtonClicked(GameObject go)
        {
            UIBehaviorPickerWindow.Instance.OnScriptSelected(this);
        }
    }
}
