/*
 * Fades to black and then opens the free world map, and stays disabled during combat. The fade-end
 * handler unsubscribes itself, so each click opens the map once.
 */
using UnityEngine;

using Game;
using TMPro;

using Onyx;

namespace Game.UI
{
	[ClassTooltip("Button that loads into the world map when clicked.")]
	public class UILoadWorldMapButton : OnyxBehavior
	{
		private UIIsButton m_button;

		protected override void OnyxAwake ()
		{
			base.OnyxAwake ();
			m_button = GetComponent<UIIsButton> ();
		}

		protected override void OnyxUpdate()
		{
			base.OnyxUpdate();

			m_button.enabled = !GameState.InCombat;
		}

		private void OnClick()
		{
			FadeManager.Instance.FadeToBlackForTransition(AudioFadeMode.MusicAndFx);
			FadeManager.Instance.OnFadeEnded += OnFadeEnded;
		}

		private void OnFadeEnded()
		{
			FadeManager.Instance.OnFadeEnded -= OnFadeEnded;
			WorldMap.Instance.ShowFreeWorldMap(true);
		}

	}
}
