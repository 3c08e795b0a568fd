using System.Collections.Generic;
using UnityEngine;
using Onyx;

namespace Game
{
	/// <summary>
	/// Music that scripts put over the area's music: pushing a scripted music event plays it (the
	/// one below it stops), popping it stops it and resumes the one below; when the last is popped
	/// the area's music returns.
	/// </summary>
	public class GameMusicManager : SingletonBehavior<GameMusicManager>
	{
		private Stack<string> m_scriptedMusic = new Stack<string>();

		public string CurrentScriptedMusic
		{
			get { return m_scriptedMusic.Count > 0 ? m_scriptedMusic.Peek() : null; }
		}

		/// <summary>
		/// Plays the music event over whatever plays now; the fade time fades the music below out.
		/// </summary>
		public void PushScriptedMusic(string audioEvent, float fadeTime)
		{
			if (string.IsNullOrEmpty(audioEvent))
			{
				return;
			}
			GlobalAudioManager audio = SingletonBehavior<GlobalAudioManager>.Instance;
			if (m_scriptedMusic.Count > 0)
			{
				audio.StopEvent(m_scriptedMusic.Peek(), gameObject);
			}
			else if (SingletonBehavior<GlobalMusicManager>.Instance != null)
			{
				SingletonBehavior<GlobalMusicManager>.Instance.PlayNone();
			}
			m_scriptedMusic.Push(audioEvent);
			audio.PlayEvent(audioEvent, gameObject);
		}

		public void PopScriptedMusic()
		{
			if (m_scriptedMusic.Count == 0)
			{
				return;
			}
			GlobalAudioManager audio = SingletonBehavior<GlobalAudioManager>.Instance;
			audio.StopEvent(m_scriptedMusic.Pop(), gameObject);
			if (m_scriptedMusic.Count > 0)
			{
				audio.PlayEvent(m_scriptedMusic.Peek(), gameObject);
			}
			else if (GameAudioManager.Instance != null)
			{
				// The dynamic music starts the area's tracks again on its next update.
				GameAudioManager.Instance.Music.Reset();
			}
		}
	}
}
