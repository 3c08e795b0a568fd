using Game.GameData;
using Onyx;
using UnityEngine;

namespace Game
{
	/// <summary>
	/// Plays the interface sounds: each sound type plays the audio event named after it (with
	/// EventPrefix in front) through the GlobalAudioManager.
	/// </summary>
	public class UIAudioManager : SingletonBehavior<UIAudioManager>
	{
		[Tooltip("Put before the sound type's name to make the audio event name.")]
		public string EventPrefix = "Play_UI_";

		public void Play(UIAudioEventType eventType)
		{
			PlayEvent(eventType.ToString());
		}

		public void Play(ScriptedInteractionAudioEventType eventType)
		{
			PlayEvent(eventType.ToString());
		}

		public void Play(CraftingUIAudioEventType eventType)
		{
			PlayEvent(eventType.ToString());
		}

		/// <summary>
		/// The sound of a scripted interaction's roll: the event named after the result of the
		/// checks (ScriptedInteractionCheck_Success ...); the sound depends only on the result.
		/// </summary>
		public void PlayScriptedInteractionCheck(UI.ScriptedInteractionSuccessType successType, System.Collections.Generic.List<UI.InteractionStatCheck> checks)
		{
			PlayEvent("ScriptedInteractionCheck_" + successType);
		}

		private void PlayEvent(string name)
		{
			GlobalAudioManager audio = SingletonBehavior<GlobalAudioManager>.Instance;
			if (audio != null)
			{
				audio.PlayEvent(EventPrefix + name);
			}
		}
	}
}
