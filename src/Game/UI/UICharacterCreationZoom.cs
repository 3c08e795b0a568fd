/*
 * Toggles the paperdoll zoom on click and keeps the button's pressed look matching the zoom state.
 */
using UnityEngine;
using Game.GameData;

namespace Game.UI {
    public class UICharacterCreationZoom : UICharacterCreationElement {
        public UIImageButtonRevised Button {
            get {
                if (m_button == null) {
                    m_button = GetComponent<UIImageButtonRevised>();
                }

                return m_button;
            }
        }
        /// <summary>
        /// Filled by Button from GetComponent on first access.
        /// </summary>
        private UIImageButtonRevised m_button;

        public void ToggleZoom() {
            Paperdoll.Instance.ZoomIn = !Paperdoll.Instance.ZoomIn;
            Button.SetOverridePressed(Paperdoll.Instance.ZoomIn);
        }

        private void OnClick() {
            ToggleZoom();
        }
    }
}
