/*
 * Fades to black and then loads the player's ship scene. Each update, the button is enabled only
 * while there is no world map player or that player is sailing. The tween is replayed only when
 * that state flips. A click subscribes to the fade's end, and the handler unsubscribes before
 * loading, so one click loads once.
 */
using UnityEngine;

using Game;
using TMPro;

using Onyx;

namespace Game.UI
{
	[ClassTooltip("Button that loads into the player's ship scene when clicked.")]
	public class UILoadShipSceneButton : OnyxBehavior
	{
		private UITweener m_tweener;
		private UIIsButton m_button;

		/// <summary>
		/// Starts false, so a button that is hidden from the start plays no tween until it is first
		/// shown.
		/// </summary>
		private bool m_previousPlayingForward;

		protected override void OnyxAwake ()
		{
			base.OnyxAwake ();

			m_tweener = GetComponent<UITweener>();
			m_button = GetComponent<UIIsButton> ();
		}

		protected override void OnyxUpdate()
		{
			base.OnyxUpdate();

			bool isShowing = WorldMapPlayer.Instance == null || WorldMapPlayer.Instance.CurrentTransitMode == GameData.WorldMapTransitMode.Sailing;

			if (m_button != null)
			{
				m_button.enabled = isShowing;
			}
			if (m_tweener != null && isShowing != m_previousPlayingForward)
			{
				m_tweener.Play(isShowing);
				m_previousPlayingForward = isShowing;
			}
		}

		private void OnClick()
		{
			FadeManager.Instance.FadeToBlackForTransition(AudioFadeMode.MusicAndFx);
			FadeManager.Instance.OnFadeEnded += OnFadeEnded;
		}

		private void OnFadeEnded()
		{
			FadeManager.Instance.OnFadeEnded -= OnFadeEnded;
			LoadShipScene();
		}

		public static void LoadShipScene()
		{
			// Does nothing when no ship scene is assigned.
			if (!DataReference.IsNullOrEmpty(ShipManager.Instance.PlayerShipScene))
			{
				Player player = GameState.PlayerCharacter;
				if (player != null)
				{
					// Sets the random-encounter start point before the level changes.
					player.SetStartPoint(StartPoint.PointLocation.RandomEncounter, null);
				}
				GameState.ChangeLevel(ShipManager.Instance.PlayerShipScene.Data);
			}
		}

	}
}
