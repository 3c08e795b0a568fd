/*
 * Plays a tween forward when a signalled value type equals TriggerEvent. With PlayOnce set it
 * plays at most once, until a reset method clears the played flag.
 */
using UnityEngine;
using Game.GameData;

namespace Game.UI {
    public class UICharacterCreationTweenTrigger : UICharacterCreationElement {
        public UITweener Tween;
        public bool PlayOnce;
		private bool m_alreadyPlayed = false;
        public ValueType TriggerEvent = ValueType.All;

        public override void SignalValueChanged(ValueType type) {
            base.SignalValueChanged(type);

            // Exact match only: with TriggerEvent at All, only an All signal plays it.
            if(type == TriggerEvent) {
                if(!PlayOnce || !m_alreadyPlayed) {
					Tween.Play(true);
					m_alreadyPlayed = true;
                }
            }
        }

        /// <summary>
        /// Plays backward; the played flag stays set unless allowPlayAgain is true.
        /// </summary>
        public void ResetTween(bool allowPlayAgain = false) {
            Tween.Play(false);
            if (allowPlayAgain) {
                m_alreadyPlayed = false;
            }
        }

		public void ResetPlayed() {
			m_alreadyPlayed = false;
		}

		public void ResetToStart() {
			ResetPlayed();
			Tween.ResetToStart();
		}

		public void ResetToEnd() {
			ResetPlayed();
			Tween.ResetTo(1);
		}
    }
}
