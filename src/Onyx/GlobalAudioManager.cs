using System.Collections.Generic;
using UnityEngine;
using Game.GameData;

namespace Onyx
{
	/// <summary>
	/// The one way the game talks to the sound engine: posts events on objects (or at a point),
	/// stops them again, sets game parameters and states, and loads sound banks with a use count so
	/// a bank shared by several users stays loaded until the last one lets it go.
	/// </summary>
	public class GlobalAudioManager : Onyx.SingletonBehavior<GlobalAudioManager>
	{
		/// <summary>
		/// One posted event still counted as playing, on the object it was posted on.
		/// </summary>
		private struct PlayingEvent
		{
			public string EventName;
			public GameObject Target;
			public uint PlayingID;
		}

		private List<PlayingEvent> m_playingEvents = new List<PlayingEvent>();
		private Dictionary<string, int> m_bankUseCounts = new Dictionary<string, int>();
		private AkCallbackManager.EventCallback m_endOfEventCallback;
		private AkCallbackManager.EventCallback m_endOfPointEventCallback;

		protected override void OnyxAwake()
		{
			base.OnyxAwake();
			m_endOfEventCallback = new AkCallbackManager.EventCallback(HandleEndOfEvent);
			m_endOfPointEventCallback = new AkCallbackManager.EventCallback(HandleEndOfPointEvent);
		}

		/// <summary>
		/// Whether the event was posted on the object (null for a global event) and has not ended.
		/// </summary>
		public bool IsEventPlaying(string eventName, GameObject target)
		{
			for (int i = 0; i < m_playingEvents.Count; ++i)
			{
				if (m_playingEvents[i].EventName == eventName && m_playingEvents[i].Target == target)
				{
					return true;
				}
			}
			return false;
		}

		//
		// Events
		//
		public uint PlayEvent(string eventName)
		{
			return PlayEvent(eventName, null);
		}

		/// <summary>
		/// Posts the event on the object; a null object posts it globally. An empty name plays
		/// nothing.
		/// </summary>
		public uint PlayEvent(string eventName, GameObject target)
		{
			if (string.IsNullOrEmpty(eventName))
			{
				return AkSoundEngine.AK_INVALID_PLAYING_ID;
			}
			if (target != null && target.GetComponent<AkGameObj>() == null)
			{
				target.AddComponent<AkGameObj>();
			}
			uint playingID = AkSoundEngine.PostEvent(eventName, target, (uint)AkCallbackType.AK_EndOfEvent, m_endOfEventCallback, null);
			if (playingID != AkSoundEngine.AK_INVALID_PLAYING_ID)
			{
				m_playingEvents.Add(new PlayingEvent { EventName = eventName, Target = target, PlayingID = playingID });
			}
			return playingID;
		}

		/// <summary>
		/// Posts the event at a point in the world, on an emitter that lives until the event ends.
		/// </summary>
		public uint PlayEvent(string eventName, Vector3 position)
		{
			if (string.IsNullOrEmpty(eventName))
			{
				return AkSoundEngine.AK_INVALID_PLAYING_ID;
			}
			GameObject emitter = new GameObject("AudioEmitter_" + eventName);
			emitter.transform.position = position;
			emitter.AddComponent<AkGameObj>();
			uint playingID = AkSoundEngine.PostEvent(eventName, emitter, (uint)AkCallbackType.AK_EndOfEvent, m_endOfPointEventCallback, emitter);
			if (playingID == AkSoundEngine.AK_INVALID_PLAYING_ID)
			{
				GameObject.Destroy(emitter);
			}
			else
			{
				m_playingEvents.Add(new PlayingEvent { EventName = eventName, Target = emitter, PlayingID = playingID });
			}
			return playingID;
		}

		public void StopEvent(string eventName)
		{
			StopEvent(eventName, null);
		}

		/// <summary>
		/// Stops every playing instance of the event on the object.
		/// </summary>
		public void StopEvent(string eventName, GameObject target)
		{
			for (int i = m_playingEvents.Count - 1; i >= 0; --i)
			{
				if (m_playingEvents[i].EventName == eventName && m_playingEvents[i].Target == target)
				{
					AkSoundEngine.StopPlayingID(m_playingEvents[i].PlayingID);
					m_playingEvents.RemoveAt(i);
				}
			}
		}

		public void PlayGameDataEvent(DelayedSoundEvent soundEvent, GameObject target)
		{
			if (soundEvent != null)
			{
				PlayEvent(soundEvent.AudioEvent, target);
			}
		}

		/// <summary>
		/// Cancels the event on the object if it is still pending or playing.
		/// </summary>
		public void CancelDelayedEvent(string eventName, GameObject target)
		{
			StopEvent(eventName, target);
		}

		public void PlayGameDataEvents(DelayedSoundEvent[] soundEvents, GameObject target)
		{
			if (soundEvents == null)
			{
				return;
			}
			for (int i = 0; i < soundEvents.Length; ++i)
			{
				PlayGameDataEvent(soundEvents[i], target);
			}
		}

		public void PlayGameDataEvents(DelayedSoundEvent[] soundEvents, Vector3 position)
		{
			if (soundEvents == null)
			{
				return;
			}
			for (int i = 0; i < soundEvents.Length; ++i)
			{
				if (soundEvents[i] != null)
				{
					PlayEvent(soundEvents[i].AudioEvent, position);
				}
			}
		}

		public void PlayGameDataEvents(LoopingSoundEvent[] soundEvents, GameObject target)
		{
			if (soundEvents == null)
			{
				return;
			}
			for (int i = 0; i < soundEvents.Length; ++i)
			{
				if (soundEvents[i] != null)
				{
					PlayEvent(soundEvents[i].AudioEvent, target);
				}
			}
		}

		public void StopGameDataEvents(LoopingSoundEvent[] soundEvents, GameObject target)
		{
			if (soundEvents == null)
			{
				return;
			}
			for (int i = 0; i < soundEvents.Length; ++i)
			{
				if (soundEvents[i] != null)
				{
					StopEvent(soundEvents[i].AudioEvent, target);
				}
			}
		}

		//
		// Parameters and states
		//
		public void SetParameter(string parameterName, float value)
		{
			SetParameter(parameterName, value, null);
		}

		/// <summary>
		/// Sets the game parameter on the object, or globally for a null object.
		/// </summary>
		public void SetParameter(string parameterName, float value, GameObject target)
		{
			if (string.IsNullOrEmpty(parameterName))
			{
				return;
			}
			if (target != null && target.GetComponent<AkGameObj>() == null)
			{
				target.AddComponent<AkGameObj>();
			}
			AkSoundEngine.SetRTPCValue(parameterName, value, target);
		}

		public void SetState(string stateGroup, string state)
		{
			if (string.IsNullOrEmpty(stateGroup))
			{
				return;
			}
			AkSoundEngine.SetState(stateGroup, state);
		}

		/// <summary>
		/// Loads the bank on its first use and counts every further use.
		/// </summary>
		public void LoadBank(string bankName, bool countUse)
		{
			if (string.IsNullOrEmpty(bankName))
			{
				return;
			}
			int uses;
			m_bankUseCounts.TryGetValue(bankName, out uses);
			if (uses == 0)
			{
				uint bankID;
				AkSoundEngine.LoadBank(bankName, -1, out bankID);
			}
			m_bankUseCounts[bankName] = (countUse || uses == 0) ? uses + 1 : uses;
		}

		/// <summary>
		/// Drops one use of the bank and unloads it when none is left.
		/// </summary>
		public void UnloadBank(string bankName)
		{
			int uses;
			if (string.IsNullOrEmpty(bankName) || !m_bankUseCounts.TryGetValue(bankName, out uses))
			{
				return;
			}
			if (uses <= 1)
			{
				m_bankUseCounts.Remove(bankName);
				AkSoundEngine.UnloadBank(bankName, System.IntPtr.Zero);
			}
			else
			{
				m_bankUseCounts[bankName] = uses - 1;
			}
		}

		public bool IsBankLoaded(string bankName)
		{
			return !string.IsNullOrEmpty(bankName) && m_bankUseCounts.ContainsKey(bankName);
		}

		/// <summary>
		/// The sound engine reports an ended event (AkInitializer delivers the callbacks once a
		/// frame): it leaves the playing list.
		/// </summary>
		private void HandleEndOfEvent(object cookie, AkCallbackType type, object info)
		{
			AkCallbackManager.AkEventCallbackInfo eventInfo = info as AkCallbackManager.AkEventCallbackInfo;
			if (eventInfo == null)
			{
				return;
			}
			for (int i = m_playingEvents.Count - 1; i >= 0; --i)
			{
				if (m_playingEvents[i].PlayingID == eventInfo.playingID)
				{
					m_playingEvents.RemoveAt(i);
				}
			}
		}

		private void HandleEndOfPointEvent(object cookie, AkCallbackType type, object info)
		{
			HandleEndOfEvent(cookie, type, info);
			GameObject emitter = cookie as GameObject;
			if (emitter != null)
			{
				GameObject.Destroy(emitter);
			}
		}
	}
}
