using System.Collections;
using Game.GameData;
using Onyx;
using UnityEngine;

namespace Game.UI
{
	/// <summary>
	/// The screen shown while a map loads: it fades in over the game before the switch and fades
	/// out once the new map is up. Fades run on unscaled time, since the game is stopped while
	/// loading. Alpha is the screen's opacity (0 hidden, 1 covering everything).
	/// </summary>
	public class UILoadingScreen : SingletonBehavior<UILoadingScreen>
	{
		public float FadeTime = 0.5f;

		public float Alpha { get; private set; }

		/// <summary>
		/// The map being loaded, while the screen is up.
		/// </summary>
		public MapGameData LoadingMap { get; private set; }

		public IEnumerator FadeOnLoadScreen(MapGameData mapData)
		{
			LoadingMap = mapData;
			return Fade(1f);
		}

		public IEnumerator FadeOffLoadScreen()
		{
			IEnumerator fade = Fade(0f);
			while (fade.MoveNext())
			{
				yield return fade.Current;
			}
			LoadingMap = null;
		}

		private IEnumerator Fade(float target)
		{
			float start = Alpha;
			float elapsed = 0f;
			while (elapsed < FadeTime)
			{
				elapsed += Time.unscaledDeltaTime;
				Alpha = Mathf.Lerp(start, target, Mathf.Clamp01(elapsed / FadeTime));
				yield return null;
			}
			Alpha = target;
		}
	}
}
