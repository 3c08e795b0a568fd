/*
 * Drives one stage banner in character creation and keeps its look in step with the character
 * creation manager. On start it subscribes to the manager's stage-change event and applies the
 * current stage once; on destroy it unsubscribes if a manager instance is still present. Each
 * refresh asks the manager whether this stage is complete and whether its first controller is
 * reachable by shortcut. From those answers it enables the banner button and picks the text color,
 * icon color and badge sprite. With HideIfSkippable, the title becomes transparent while the first
 * controller should be skipped.
 */
using UnityEngine;
using Onyx;
using Game.GameData;

namespace Game.UI {
    public class UICharacterCreationStage : OnyxBehavior {
        /// <summary>
        /// Stage number compared with the manager's CurrentStage and passed to IsStageComplete.
        /// </summary>
        public int Stage;
        public bool HideIfSkippable;
        [SerializeField]
        private UICharacterCreationController m_firstController;
        public UICharacterCreationController FirstController {
            get {
                return m_firstController;
            }
        }
        [SerializeField]
        private TMPro.TextMeshPro m_titleLabel;
        [SerializeField]
        private UISprite m_bannerIcon;
        [SerializeField]
        private UIMultiSpriteImageButton m_bannerButton;
        [SerializeField]
        private UIImageButtonRevised m_bannerBadge;

        /// <summary>
        /// All four colors default to black, so they must be set in the inspector to tell the
        /// states apart.
        /// </summary>
        [SerializeField]
        Color m_completedTextColor = Color.black;
        [SerializeField]
        Color m_incompleteTextColor = Color.black;
        [SerializeField]
        Color m_incompleteIconColor = Color.black;
        [SerializeField]
        Color m_completedIconColor = Color.black;

        protected override void OnyxAwake() {
            base.OnyxAwake();
        }

        protected override void OnyxStart() {
            base.OnyxStart();
            // The direct call applies the current state, because the event only reports later
            // changes.
            UISingletonHudWindow<UICharacterCreationManager>.Instance.OnStageChanged += OnStageChanged;
            OnStageChanged(UISingletonHudWindow<UICharacterCreationManager>.Instance.CurrentStage);
        }

		protected override void OnyxDestroy() {
            // Unsubscribing is skipped when no manager instance remains during teardown.
            if(UISingletonHudWindow<UICharacterCreationManager>.Instance) {
				UISingletonHudWindow<UICharacterCreationManager>.Instance.OnStageChanged -= OnStageChanged;
			}
			base.OnyxDestroy();
		}

		public bool IsComplete() {
            return UISingletonHudWindow<UICharacterCreationManager>.Instance.IsStageComplete(Stage);
        }

        public bool IsCurrentActiveStage() {
            return UISingletonHudWindow<UICharacterCreationManager>.Instance.CurrentStage == Stage;
        }

        /// <summary>
        /// The new stage number is unused; every banner refreshes on every change because its badge
        /// depends on the current stage, not just on its own.
        /// </summary>
        private void OnStageChanged(int stage) {
            RefreshCompletedState();
        }

        public void RefreshCompletedState() {
            bool reachableByShortcuts = UISingletonHudWindow<UICharacterCreationManager>.Instance.IsControllerReachableByShortcut(FirstController);
            bool completedState = IsComplete();

            // The button is clickable only when the manager says the first controller can be
            // jumped to.
            m_bannerButton.enabled = reachableByShortcuts;

            if (m_titleLabel) {
                if (completedState || reachableByShortcuts) {
                    // label uses the completed color if it's complete, or if you could jump to it none-the-less
                    m_titleLabel.color = m_completedTextColor;
                } else {
                    m_titleLabel.color = m_incompleteTextColor;
                }
            }
            if (m_bannerIcon) {
                if (completedState || reachableByShortcuts) {
                    // icon uses the completed color if it's complete, or if you could jump to it none-the-less
                    m_bannerIcon.color = m_completedIconColor;
                } else {
                    m_bannerIcon.color = m_incompleteIconColor;
                }
            }
            if (m_bannerBadge) {
                // The active sprite wins: a current stage that is also complete still shows as
                // active.
                if (IsCurrentActiveStage()) {
                    m_bannerBadge.ChangeNormalSprite("cc_tile_active");
                } else if (completedState || reachableByShortcuts) {
                    m_bannerBadge.ChangeNormalSprite("cc_tile_complete");
                } else {
                    m_bannerBadge.ChangeNormalSprite("cc_tile_inactive");
                }
            }

            if (HideIfSkippable && m_titleLabel) {
                Color c = m_titleLabel.color;
                // Only alpha is changed, so the color picked above is kept; without a first
                // controller the title stays opaque.
                c.a = (m_firstController && m_firstController.ShouldSkip()) ? 0 : 1;
                m_titleLabel.color = c;
            }
        }
    }

}
