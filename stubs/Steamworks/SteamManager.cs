// Stand-in for the Steamworks store client: SteamManager, the game's access point to the client.
// The client never runs here, so the app does not use Steam and nobody is signed in.

using UnityEngine;

namespace Steamworks
{
	public static class SteamManager
	{
		public static bool Initialized { get { return false; } }

		/// <summary>
		/// True only when the game runs under the store client.
		/// </summary>
		public static bool AppUsesSteam { get { return Initialized; } }

		public static CSteamID GetSteamID()
		{
			return Initialized ? SteamUser.GetSteamID() : CSteamID.Nil;
		}

		/// <summary>
		/// Would open the page in the client's overlay; without the client it is only logged.
		/// </summary>
		public static void OpenWebUrl(string url)
		{
			Debug.Log("Steam overlay not available: " + url);
		}
	}
}
