/*
 * Restricts the difficulty slider while a game is in progress, which is judged by whether the
 * options manager's normal sub-window is active. In game, the setter clamps choices to settings 0
 * to 2 unless the difficulty is already Path of the Damned; in that case enabling locks the slider
 * at 3 and disables it. The checks rerun on each level load through a subscription that is removed
 * on destroy.
 */
using UnityEngine;
using Onyx;
using Game.GameData;

namespace Game.UI
{
	public class UIDifficultySlider : UILinearPuckSlider
	{
		public UIOptionsTag[]	Settings;

		public UIDifficultySlider() {}
		
        protected bool InGame { get { return UISingletonHudWindow<UIOptionsManager>.Instance.NormalSubWindow.activeSelf; } }

		public override int Setting
		{
			set {
                if ( !enabled ) {
                    return;
                }

                // In game, keep the setting below Path of the Damned unless that is already the difficulty
                if ( InGame && GameState.Option.Difficulty != GameDifficulty.PathOfTheDamned ) {                               
				    value = Mathf.Clamp(value, 0, 2);
                }

                base.Setting = value;

			}
		}

        protected override void OnyxAwake() {
            base.OnyxAwake();

            GameState.OnLevelLoaded += OnLevelLoaded;

        }

        protected override void OnyxDestroy() {
            GameState.OnLevelLoaded -= OnLevelLoaded;
            base.OnyxDestroy();
        }

        protected override void OnyxEnable() {
            base.OnyxEnable();
            if ( InGame && GameState.Option.Difficulty == GameDifficulty.PathOfTheDamned ) {
                // This is assigned before disabling because the setter ignores values once the
                // component is disabled.
                Setting = 3;
                enabled = false;
            } else {
                enabled = true;
            }

            for ( int i = 0; i < Settings.Length; i++ ) {
                if ( InGame ) {
                    // disable normal or damned
                    Settings[i].Enable( i != 3 ?   GameState.Option.Difficulty != GameDifficulty.PathOfTheDamned
                                                 : GameState.Option.Difficulty == GameDifficulty.PathOfTheDamned );
                } else {
                    Settings[i].Enable();
                }
            }
        }

        private void OnLevelLoaded(string sceneName )
        {
            OnEnable();
        }
    }
}
