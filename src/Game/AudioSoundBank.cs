using System.Collections.Generic;
using UnityEngine;
using Onyx;

namespace Game
{
	/// <summary>
	/// The banks the game shares between its users: a bank is loaded through the global audio
	/// manager on its first use, and an unload may wait a delay so a bank that is asked for again
	/// soon is not loaded twice.
	/// </summary>
	public class AudioSoundBank
	{
		private Dictionary<string, float> m_pendingUnloads = new Dictionary<string, float>();
		private List<string> m_dueUnloads = new List<string>();

		public void LoadBank(string bankName)
		{
			if (string.IsNullOrEmpty(bankName))
			{
				return;
			}
			// A bank asked for again before its delayed unload keeps the use it still holds.
			if (m_pendingUnloads.Remove(bankName))
			{
				return;
			}
			SingletonBehavior<GlobalAudioManager>.Instance.LoadBank(bankName, true);
		}

		/// <summary>
		/// Lets go of one use of the bank after the delay in seconds.
		/// </summary>
		public void UnloadBank(string bankName, float delay)
		{
			if (string.IsNullOrEmpty(bankName))
			{
				return;
			}
			if (delay <= 0f)
			{
				SingletonBehavior<GlobalAudioManager>.Instance.UnloadBank(bankName);
			}
			else
			{
				m_pendingUnloads[bankName] = Time.realtimeSinceStartup + delay;
			}
		}

		/// <summary>
		/// Unloads the banks whose delay has run out.
		/// </summary>
		public void Update()
		{
			if (m_pendingUnloads.Count == 0)
			{
				return;
			}
			float now = Time.realtimeSinceStartup;
			m_dueUnloads.Clear();
			foreach (KeyValuePair<string, float> pending in m_pendingUnloads)
			{
				if (pending.Value <= now)
				{
					m_dueUnloads.Add(pending.Key);
				}
			}
			for (int i = 0; i < m_dueUnloads.Count; ++i)
			{
				m_pendingUnloads.Remove(m_dueUnloads[i]);
				SingletonBehavior<GlobalAudioManager>.Instance.UnloadBank(m_dueUnloads[i]);
			}
		}
	}
}
