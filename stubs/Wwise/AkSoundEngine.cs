// Stand-in for the Wwise audio middleware: AkSoundEngine. It accepts events, banks, states, switches
// and game parameters and keeps what was set, but plays nothing: a posted event gets a new playing id
// and, if its caller asked for AK_EndOfEvent, ends at once; if it asked for music-sync callbacks, it
// gets a plain beat and bar (both delivered by AkCallbackManager.PostCallbacks).
// The posted events are kept in PostedEvents.

using System;
using System.Collections.Generic;
using UnityEngine;

public static class AkSoundEngine
{
	public const uint AK_INVALID_PLAYING_ID = 0;
	public const uint AK_INVALID_UNIQUE_ID = 0;

	static uint s_nextPlayingID = 1;
	static readonly Dictionary<string, string> s_states = new Dictionary<string, string>();
	static readonly Dictionary<string, float> s_globalRtpcs = new Dictionary<string, float>();
	static readonly Dictionary<string, uint> s_banks = new Dictionary<string, uint>();
	static readonly HashSet<GameObject> s_registered = new HashSet<GameObject>();

	/// <summary>
	/// One event handed to the sound engine: its name (null when posted by id), id, object and playing id.
	/// </summary>
	public struct PostedEvent
	{
		public string EventName;
		public uint EventID;
		public GameObject GameObject;
		public uint PlayingID;
	}

	static readonly List<PostedEvent> s_posted = new List<PostedEvent>();

	/// <summary>
	/// The events posted so far, oldest first.
	/// </summary>
	public static IList<PostedEvent> PostedEvents
	{
		get { return s_posted.AsReadOnly(); }
	}

	/// <summary>
	/// The sound engine's id of a name: the 32-bit FNV-1 hash of its lower-case form.
	/// </summary>
	public static uint GetIDFromString(string in_pszString)
	{
		uint hash = 2166136261;
		foreach (byte b in System.Text.Encoding.UTF8.GetBytes(in_pszString.ToLowerInvariant()))
		{
			hash *= 16777619;
			hash ^= b;
		}
		return hash;
	}

	public static uint PostEvent(string in_pszEventName, GameObject in_gameObjectID)
	{
		return PostEvent(in_pszEventName, in_gameObjectID, 0, null, null);
	}

	public static uint PostEvent(string in_pszEventName, GameObject in_gameObjectID, uint in_uFlags, AkCallbackManager.EventCallback in_pfnCallback, object in_pCookie)
	{
		if (string.IsNullOrEmpty(in_pszEventName)) return AK_INVALID_PLAYING_ID;
		return Post(in_pszEventName, GetIDFromString(in_pszEventName), in_gameObjectID, in_uFlags, in_pfnCallback, in_pCookie);
	}

	static uint Post(string in_pszEventName, uint in_eventID, GameObject in_gameObjectID, uint in_uFlags, AkCallbackManager.EventCallback in_pfnCallback, object in_pCookie)
	{
		if (in_eventID == AK_INVALID_UNIQUE_ID) return AK_INVALID_PLAYING_ID;

		uint playingID = s_nextPlayingID++;
		s_posted.Add(new PostedEvent { EventName = in_pszEventName, EventID = in_eventID, GameObject = in_gameObjectID, PlayingID = playingID });
		if (in_pfnCallback != null && (in_uFlags & (uint)AkCallbackType.AK_EndOfEvent) != 0)
		{
			ulong gameObjID = (in_gameObjectID != null) ? (ulong)in_gameObjectID.GetInstanceID() : 0;
			AkCallbackManager.QueueEndOfEvent(in_pfnCallback, in_pCookie, playingID, in_eventID, gameObjID);
		}
		if (in_pfnCallback != null && (in_uFlags & (uint)AkCallbackType.AK_MusicSyncAll) != 0)
		{
			AkCallbackManager.RegisterMusicSync(in_pfnCallback, in_pCookie, in_uFlags, in_gameObjectID);
		}
		return playingID;
	}

	// Nothing plays, so there is nothing to stop.
	public static void StopPlayingID(uint in_playingID) { }

	public static AKRESULT SetState(string in_pszStateGroup, string in_pszState)
	{
		s_states[in_pszStateGroup] = in_pszState;
		return AKRESULT.AK_Success;
	}

	/// <summary>
	/// The state last set on the group, or null.
	/// </summary>
	public static string GetState(string in_pszStateGroup)
	{
		string state;
		return s_states.TryGetValue(in_pszStateGroup, out state) ? state : null;
	}

	public static AKRESULT SetRTPCValue(string in_pszRtpcName, float in_value)
	{
		s_globalRtpcs[in_pszRtpcName] = in_value;
		return AKRESULT.AK_Success;
	}

	public static AKRESULT SetRTPCValue(string in_pszRtpcName, float in_value, GameObject in_gameObjectID)
	{
		if (in_gameObjectID == null) return SetRTPCValue(in_pszRtpcName, in_value);
		AkGameObj obj = in_gameObjectID.GetComponent<AkGameObj>();
		if (obj != null) obj.m_rtpcs[in_pszRtpcName] = in_value;
		return AKRESULT.AK_Success;
	}

	public static AKRESULT LoadBank(string in_pszString, int in_memPoolId, out uint out_bankID)
	{
		if (s_banks.TryGetValue(in_pszString, out out_bankID)) return AKRESULT.AK_BankAlreadyLoaded;
		out_bankID = GetIDFromString(in_pszString);
		s_banks[in_pszString] = out_bankID;
		return AKRESULT.AK_Success;
	}

	public static AKRESULT UnloadBank(string in_pszString, IntPtr in_pInMemoryBankPtr)
	{
		return s_banks.Remove(in_pszString) ? AKRESULT.AK_Success : AKRESULT.AK_Fail;
	}

	public static AKRESULT RegisterGameObj(GameObject in_gameObjectID)
	{
		s_registered.Add(in_gameObjectID);
		return AKRESULT.AK_Success;
	}

	public static AKRESULT RegisterGameObj(GameObject in_gameObjectID, string in_pszObjName)
	{
		return RegisterGameObj(in_gameObjectID);
	}

	public static AKRESULT UnregisterGameObj(GameObject in_gameObjectID)
	{
		return s_registered.Remove(in_gameObjectID) ? AKRESULT.AK_Success : AKRESULT.AK_Fail;
	}

	public static AKRESULT SetObjectPosition(GameObject in_GameObjectID, Transform transform)
	{
		return AKRESULT.AK_Success;
	}

	public static AKRESULT RenderAudio()
	{
		return AKRESULT.AK_Success;
	}
}
