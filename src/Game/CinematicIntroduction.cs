using System.Collections;
using Game.GameData;
using Onyx;
using UnityEngine;

namespace Game
{
	/// <summary>
	/// Introduces an area or a character the first time (or every time) the party meets it: the
	/// camera pans to it and its name is shown, then the camera goes back to the player. While an
	/// introduction runs, companion conversations wait.
	/// </summary>
	public class CinematicIntroduction : OnyxBehavior
	{
		private static int s_runningCount;

		public static bool IsAnyIntroductionRunning
		{
			get { return s_runningCount > 0; }
		}

		public CinematicIntroductionPlayMode PlayMode = CinematicIntroductionPlayMode.PanOnce;

		[Tooltip("The name shown during the introduction.")]
		public DatabaseString DisplayName = new DatabaseString(StringTableType.Gui);

		public float PanTime = 1.5f;

		public float HoldTime = 3f;

		private bool m_played;

		private bool m_running;

		/// <summary>
		/// Plays the introduction if its play mode allows it now; returns whether it started.
		/// </summary>
		public bool Play()
		{
			if (m_running || PlayMode == CinematicIntroductionPlayMode.None)
			{
				return false;
			}
			bool once = PlayMode == CinematicIntroductionPlayMode.PanOnce || PlayMode == CinematicIntroductionPlayMode.JustTextOnce;
			if (once && m_played)
			{
				return false;
			}
			bool pan = PlayMode == CinematicIntroductionPlayMode.PanAlways || PlayMode == CinematicIntroductionPlayMode.PanOnce
				|| (PlayMode == CinematicIntroductionPlayMode.PanOnceThenJustTextAlways && !m_played);
			m_played = true;
			StartCoroutine(RunIntroduction(pan));
			return true;
		}

		private IEnumerator RunIntroduction(bool pan)
		{
			m_running = true;
			s_runningCount++;
			if (pan && CameraControl.Instance != null)
			{
				CameraControl.Instance.FocusOnObject(gameObject, PanTime);
				yield return new WaitForSeconds(PanTime);
			}
			if (DisplayName.IsValidString)
			{
				Console.AddMessage(DisplayName.GetText(), Color.white);
			}
			yield return new WaitForSeconds(HoldTime);
			if (pan && CameraControl.Instance != null)
			{
				CameraControl.Instance.FocusOnPlayer(PanTime);
				yield return new WaitForSeconds(PanTime);
			}
			EndIntroduction();
		}

		private void EndIntroduction()
		{
			if (m_running)
			{
				m_running = false;
				s_runningCount--;
			}
		}

		protected override void OnyxDisable()
		{
			if (m_running)
			{
				StopAllCoroutines();
				EndIntroduction();
			}
			base.OnyxDisable();
		}
	}
}
