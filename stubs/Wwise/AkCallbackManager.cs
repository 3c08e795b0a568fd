// Stand-in for the Wwise audio middleware: AkCallbackManager, which hands the sound engine's event
// callbacks to the game. As nothing plays, the only callback is the end of a posted event that asked
// for AK_EndOfEvent; it is queued when the event is posted and delivered by PostCallbacks, which the
// integration's AkInitializer calls once a frame.

using System.Collections.Generic;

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
	}
}
