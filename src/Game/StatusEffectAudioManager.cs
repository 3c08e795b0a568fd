using System;
using System.Collections.Generic;
using UnityEngine;
using Onyx;
using Game.GameData;

namespace Game
{
	/// <summary>
	/// Plays status effect sounds on the effect's target: when it activates (starting its loop),
	/// deactivates (stopping the loop), when its trigger turns on or off, and when it procs. The
	/// sounds of an effect are those registered for its audio event list; an effect whose list has
	/// none registered is silent.
	/// </summary>
	public class StatusEffectAudioManager
	{
		/// <summary>
		/// The sounds of one status effect audio event list.
		/// </summary>
		[Serializable]
		public class StatusEffectAudioEvents
		{
			public string ActivateAudioEvent = string.Empty;
			public string LoopAudioEvent = string.Empty;
			public string DeactivateAudioEvent = string.Empty;
			public string TriggerOnAudioEvent = string.Empty;
			public string TriggerOffAudioEvent = string.Empty;
			public string ProcAudioEvent = string.Empty;
		}

		private static StatusEffectAudioManager s_instance;

		private Dictionary<Guid, StatusEffectAudioEvents> m_events = new Dictionary<Guid, StatusEffectAudioEvents>();

		public static StatusEffectAudioManager Instance
		{
			get
			{
				if (s_instance == null)
				{
					s_instance = new StatusEffectAudioManager();
				}
				return s_instance;
			}
		}

		public StatusEffectAudioEvents GetEvents(StatusEffectInstance effect)
		{
			if (effect == null || DataObject.IsNullOrEmpty(effect.AudioEventList))
			{
				return null;
			}
			StatusEffectAudioEvents events;
			return m_events.TryGetValue(effect.AudioEventList.ID, out events) ? events : null;
		}

		public void PlayActivate(StatusEffectInstance effect)
		{
			StatusEffectAudioEvents events = GetEvents(effect);
			if (events != null)
			{
				Play(events.ActivateAudioEvent, effect);
				Play(events.LoopAudioEvent, effect);
			}
		}

		public void PlayDeactivate(StatusEffectInstance effect)
		{
			StatusEffectAudioEvents events = GetEvents(effect);
			if (events != null)
			{
				Stop(events.LoopAudioEvent, effect);
				Play(events.DeactivateAudioEvent, effect);
			}
		}

		public void PlayTriggerOn(StatusEffectInstance effect)
		{
			StatusEffectAudioEvents events = GetEvents(effect);
			if (events != null)
			{
				Play(events.TriggerOnAudioEvent, effect);
			}
		}

		public void PlayTriggerOff(StatusEffectInstance effect)
		{
			StatusEffectAudioEvents events = GetEvents(effect);
			if (events != null)
			{
				Play(events.TriggerOffAudioEvent, effect);
			}
		}

		public void PlayProc(StatusEffectInstance effect)
		{
			StatusEffectAudioEvents events = GetEvents(effect);
			if (events != null)
			{
				Play(events.ProcAudioEvent, effect);
			}
		}

		private static GameObject GetTarget(StatusEffectInstance effect)
		{
			return effect.Target != null ? effect.Target.GetStatusEffectTargetGameObject() : null;
		}

		private static void Play(string audioEvent, StatusEffectInstance effect)
		{
			if (!string.IsNullOrEmpty(audioEvent) && SingletonBehavior<GlobalAudioManager>.Instance != null)
			{
				SingletonBehavior<GlobalAudioManager>.Instance.PlayEvent(audioEvent, GetTarget(effect));
			}
		}

		private static void Stop(string audioEvent, StatusEffectInstance effect)
		{
			if (!string.IsNullOrEmpty(audioEvent) && SingletonBehavior<GlobalAudioManager>.Instance != null)
			{
				SingletonBehavior<GlobalAudioManager>.Instance.StopEvent(audioEvent, GetTarget(effect));
			}
		}
	}
}
