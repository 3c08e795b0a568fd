// Stand-in for the Steamworks store client (SteamUser, SteamFriends). No store client runs here: nobody
// is signed in and the overlay does not open.

using UnityEngine;

namespace Steamworks
{
	public static class SteamUser
	{
		public static CSteamID GetSteamID()
		{
			return CSteamID.Nil;
		}
	}

	public static class SteamFriends
	{
		/// <summary>
		/// The store overlay needs a signed-in client, so it does not open.
		/// </summary>
		public static void ActivateGameOverlayToStore(AppId_t nAppID, EOverlayToStoreFlag eFlag)
		{
			Debug.Log("Steam overlay not available: store page of app " + nAppID.m_AppId);
		}
	}
}
