using System;
using UnityEngine;
using Onyx;

namespace Game
{
	/// <summary>
	/// Fades the screen to and from black over a time (in unscaled seconds), optionally fading the
	/// music and effects volume with it through the audio parameters. The fade amount goes to the
	/// shaders as Game_ScreenFade; OnFadeEnded is raised when a fade reaches its end.
	/// </summary>
	public class FadeManager : SingletonBehavior<FadeManager>
	{
		public enum FadeType
		{
			None,
			Script,
			Transition,
			Cutscene,
		}

		/// <summary>
		/// The time a transition fade takes.
		/// </summary>
		public float TransitionFadeTime = 0.5f;

		/// <summary>
		/// The audio parameters that scale the music and effects volume (1 full, 0 silent).
		/// </summary>
		public string MusicVolumeParameter = "music_fade";
		public string FxVolumeParameter = "fx_fade";

		public event Action OnFadeEnded;

		private float m_fadeAmount = 0f;
		private float m_fadeStart = 0f;
		private float m_fadeGoal = 0f;
		private float m_fadeTime = 0f;
		private float m_fadeElapsed = 0f;
		private bool m_fading = false;
		private FadeType m_fadeType = FadeType.None;
		private AudioFadeMode m_audioFadeMode = AudioFadeMode.None;

		public bool IsFadedToBlack
		{
			get { return !m_fading && m_fadeAmount >= 1f; }
		}

		public void FadeToBlack(FadeType fadeType, float time, AudioFadeMode audioFadeMode)
		{
			StartFade(fadeType, 1f, time, audioFadeMode);
		}

		public void FadeFromBlack(FadeType fadeType, float time, AudioFadeMode audioFadeMode)
		{
			StartFade(fadeType, 0f, time, audioFadeMode);
		}

		public void FadeToBlackForTransition(AudioFadeMode audioFadeMode)
		{
			FadeToBlack(FadeType.Transition, TransitionFadeTime, audioFadeMode);
		}

		protected override void OnyxUpdate()
		{
			base.OnyxUpdate();
			if (!m_fading)
			{
				return;
			}
			m_fadeElapsed += TimeController.UnscaledDeltaTime;
			float t = m_fadeTime > 0f ? Mathf.Clamp01(m_fadeElapsed / m_fadeTime) : 1f;
			SetFadeAmount(Mathf.Lerp(m_fadeStart, m_fadeGoal, t));
			if (t >= 1f)
			{
				EndFade();
			}
		}

		private void StartFade(FadeType fadeType, float goal, float time, AudioFadeMode audioFadeMode)
		{
			m_fadeType = fadeType;
			m_audioFadeMode = audioFadeMode;
			m_fadeStart = m_fadeAmount;
			m_fadeGoal = goal;
			m_fadeTime = time;
			m_fadeElapsed = 0f;
			m_fading = true;
			if (time <= 0f)
			{
				SetFadeAmount(goal);
				EndFade();
			}
		}

		private void EndFade()
		{
			m_fading = false;
			if (OnFadeEnded != null)
			{
				OnFadeEnded();
			}
		}

		private void SetFadeAmount(float amount)
		{
			m_fadeAmount = amount;
			ResourceManager.SetGlobalShaderFloat("Game_ScreenFade", amount);

			GlobalAudioManager audio = SingletonBehavior<GlobalAudioManager>.Instance;
			if (audio == null)
			{
				return;
			}
			float volume = 1f - amount;
			if (m_audioFadeMode == AudioFadeMode.Music || m_audioFadeMode == AudioFadeMode.MusicAndFx)
			{
				audio.SetParameter(MusicVolumeParameter, volume);
			}
			if (m_audioFadeMode == AudioFadeMode.Fx || m_audioFadeMode == AudioFadeMode.MusicAndFx)
			{
				audio.SetParameter(FxVolumeParameter, volume);
			}
		}
	}
}
