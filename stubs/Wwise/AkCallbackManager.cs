// Stand-in for the Wwise audio middleware: AkCallbackManager, which hands the sound engine's event
// callbacks to the game. Nothing plays, so a posted event that asked for AK_EndOfEvent ends at once
// (queued when the event is posted), and music posted with music-sync flags keeps a plain beat: 120
// beats a minute, four to a bar, from its posting, while its object lives. PostCallbacks, which the
// integration's AkInitializer calls once a frame, delivers them.

using System.Collections.Generic;
using UnityEngine;

public static class AkCallbackManager
{
	public delegate void EventCallback(object in_cookie, AkCallbackType in_type, object in_info);

	public class AkCallbackInfo
	{
		public object pCookie;
		public ulong gameObjID;
	}

	public class AkEventCallbackInfo : AkCallbackInfo
	{
		public uint playingID;
		public uint eventID;
	}

	public class AkMusicSyncCallbackInfo : AkCallbackInfo
	{
	}

	struct PendingCallback
	{
		public EventCallback Callback;
		public object Cookie;
		public AkEventCallbackInfo Info;
	}

	static readonly List<PendingCallback> s_pending = new List<PendingCallback>();

	const float MusicBeatSeconds = 0.5f;
	const int MusicBeatsPerBar = 4;

	class MusicSync
	{
		public EventCallback Callback;
		public uint Flags;
		public GameObject GameObject;
		public AkMusicSyncCallbackInfo Info;
		public float StartTime;
		public int BeatsSent;
	}

	static readonly List<MusicSync> s_musicSync = new List<MusicSync>();

	internal static void RegisterMusicSync(EventCallback callback, object cookie, uint flags, GameObject gameObject)
	{
		AkMusicSyncCallbackInfo info = new AkMusicSyncCallbackInfo();
		info.pCookie = cookie;
		info.gameObjID = (gameObject != null) ? (ulong)gameObject.GetInstanceID() : 0;
		s_musicSync.Add(new MusicSync { Callback = callback, Flags = flags, GameObject = gameObject, Info = info, StartTime = Time.unscaledTime });
	}

	internal static void QueueEndOfEvent(EventCallback callback, object cookie, uint playingID, uint eventID, ulong gameObjID)
	{
		AkEventCallbackInfo info = new AkEventCallbackInfo();
		info.pCookie = cookie;
		info.gameObjID = gameObjID;
		info.playingID = playingID;
		info.eventID = eventID;
		s_pending.Add(new PendingCallback { Callback = callback, Cookie = cookie, Info = info });
	}

	/// <summary>
	/// Delivers the callbacks queued since the last call.
	/// </summary>
	public static void PostCallbacks()
	{
		PendingCallback[] pending = s_pending.ToArray();
		s_pending.Clear();
		foreach (PendingCallback p in pending)
		{
			p.Callback(p.Cookie, AkCallbackType.AK_EndOfEvent, p.Info);
		}

		s_musicSync.RemoveAll(m => m.GameObject == null);
		foreach (MusicSync m in s_musicSync.ToArray())
		{
			int beats = (int)((Time.unscaledTime - m.StartTime) / MusicBeatSeconds);
			while (m.BeatsSent < beats)
			{
				m.BeatsSent++;
				if ((m.Flags & (uint)AkCallbackType.AK_MusicSyncBeat) != 0)
				{
					m.Callback(m.Info.pCookie, AkCallbackType.AK_MusicSyncBeat, m.Info);
				}
				if (m.BeatsSent % MusicBeatsPerBar == 0 && (m.Flags & (uint)AkCallbackType.AK_MusicSyncBar) != 0)
				{
					m.Callback(m.Info.pCookie, AkCallbackType.AK_MusicSyncBar, m.Info);
				}
			}
		}
	}
}
