// Stand-in for the Steamworks store client (SteamUser, SteamFriends, SteamApps). No store client runs
// here: nobody is signed in, the overlay does not open and no package is owned.

using System.Collections.Generic;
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

	public static class SteamApps
	{
		/// <summary>
		/// The packages that the store reports owned and installed: none, unless a test adds one.
		/// </summary>
		public static readonly HashSet<uint> InstalledDlcs = new HashSet<uint>();

		public static bool BIsDlcInstalled(AppId_t appID)
		{
			return InstalledDlcs.Contains(appID.m_AppId);
		}
	}
}
