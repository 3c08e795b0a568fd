using System;
using Game.GameData;
using Onyx;
using UnityEngine;

namespace Game
{
	public static partial class Scripts
	{
		private static AudioFadeMode GetAudioFadeMode(bool fadeMusic, bool fadeFx)
		{
			if (fadeMusic && fadeFx)
			{
				return AudioFadeMode.MusicAndFx;
			}
			if (fadeMusic)
			{
				return AudioFadeMode.Music;
			}
			return fadeFx ? AudioFadeMode.Fx : AudioFadeMode.None;
		}

		/// <summary>
		/// Fades the screen (and, if asked, the music and the sound effects) to black over time seconds.
		/// </summary>
		[Script("Fade To Black", "Scripts\\Cutscene")]
		public static void FadeToBlack(float time, bool fadeMusic, bool fadeFx)
		{
			if (FadeManager.Instance != null)
			{
				FadeManager.Instance.FadeToBlack(FadeManager.FadeType.Script, time, GetAudioFadeMode(fadeMusic, fadeFx));
			}
		}

		[Script("Fade From Black", "Scripts\\Cutscene")]
		public static void FadeFromBlack(float time, bool fadeMusic, bool fadeFx)
		{
			if (FadeManager.Instance != null)
			{
				FadeManager.Instance.FadeFromBlack(FadeManager.FadeType.Script, time, GetAudioFadeMode(fadeMusic, fadeFx));
			}
		}

		/// <summary>
		/// Moves the active party to the object with the Guid (a waypoint).
		/// </summary>
		[Script("Teleport Party To Location", "Scripts\\Cutscene")]
		public static void TeleportPartyToLocation(Guid waypointGuid)
		{
			GameObject waypoint = GetObjectByGuid(waypointGuid);
			if (waypoint == null)
			{
				Debug.LogError("TeleportPartyToLocation could not find object " + waypointGuid + ".");
				return;
			}
			PartyManager.Instance.TeleportPartyToLocation(waypoint.transform, PartyWaypoint.TeleportStyle.Active, null);
		}

		/// <summary>
		/// Pans the camera to the object with the Guid over time seconds.
		/// </summary>
		[Script("Focus Camera On Position", "Scripts\\Cutscene")]
		public static void FocusCameraOnPosition(Guid objectGuid, float time)
		{
			GameObject target = GetObjectByGuid(objectGuid);
			if (target == null)
			{
				Debug.LogError("FocusCameraOnPosition could not find object " + objectGuid + ".");
				return;
			}
			CameraControl.Instance.FocusOnPoint(target.transform.position, time);
		}

		/// <summary>
		/// Starts the conversation at the node, spoken by the object with the Guid.
		/// </summary>
		[Script("Start Conversation", "Scripts\\Conversation")]
		public static void StartConversation(Guid speakerGuid, Guid conversationID, int startNodeID)
		{
			GameObject speaker = GetObjectByGuid(speakerGuid);
			ConversationManager.Instance.StartConversation(conversationID, startNodeID, speaker);
		}

		[Script("Set Global Value", "Scripts\\Global Vars")]
		public static void SetGlobalValue(string name, int value)
		{
			GlobalVariables.Instance.SetVariable(name, value);
		}

		/// <summary>
		/// The object with casterGuid launches the attack at the object with targetGuid.
		/// </summary>
		[Script("Launch Attack At Object With Caster", "Scripts\\Combat")]
		public static void LaunchAttackAtObjectWithCaster(Guid casterGuid, Guid targetGuid, Guid attackID)
		{
			GameObject caster = GetObjectByGuid(casterGuid);
			GameObject target = GetObjectByGuid(targetGuid);
			AttackBaseGameData attackData = GetGameDataByGuid<AttackBaseGameData>(attackID);
			if (caster == null || target == null || DataObject.IsNullOrEmpty(attackData))
			{
				Debug.LogError("LaunchAttackAtObjectWithCaster could not find its caster, target or attack.");
				return;
			}
			AttackBase attack = AttackManager.AllocateAttack(attackData, caster);
			if (attack != null)
			{
				attack.Launch(target);
			}
		}

		/// <summary>
		/// The creature with the Guid comes out of hiding (its EmergeController is added if missing).
		/// </summary>
		[Script("Emerge Start", "Scripts\\AI")]
		public static void EmergeStart(Guid objectGuid)
		{
			GameObject creature = GetObjectByGuid(objectGuid);
			if (creature == null)
			{
				Debug.LogError("EmergeStart could not find object " + objectGuid + ".");
				return;
			}
			ResourceManager.GetOrAddComponent<EmergeController>(creature).EmergeStart(false);
		}
	}
}
