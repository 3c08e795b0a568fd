/*
 * Each frame, hides the category sprite (alpha 0) when neither the left nor the right selector is
 * enabled, and shows it (alpha 1) otherwise.
 */
using UnityEngine;

namespace Game.UI
{
    public class UICharacterCreationColorSelectorCategory : MonoBehaviour
    {
        public UICharacterCreationColorSelector m_leftColorSelector;
        public UICharacterCreationColorSelector m_rightColorSelector;

        /// <summary>
        /// Starts true, so the sprite is only touched once both selectors are first found disabled,
        /// and after that only when the combined state changes.
        /// </summary>
        private bool m_lastActiveStatus = true;

        void Update()
        {
            var activeStatus = m_leftColorSelector.IsSelectorEnabled() || m_rightColorSelector.IsSelectorEnabled();

            if (activeStatus != m_lastActiveStatus)
            {
                m_lastActiveStatus = activeStatus;
                GetComponent<UISprite>().alpha = !m_lastActiveStatus ? 0 : 1;
            }
        }
    }
}
