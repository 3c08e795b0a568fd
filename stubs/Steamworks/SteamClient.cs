// Stand-in for the Steamworks store client (SteamUser, SteamApps, SteamFriends). No store client runs
// here: nobody is signed in, no app or DLC is owned, and the overlay does not open. Only a test's own
// call to SteamApps.TestSetOwned may mark an app as owned.

using System.Collections.Generic;
using UnityEngine;

namespace Steamworks
{
	public static class SteamUser
	{
		public static bool BLoggedOn()
		{
			return false;
		}

		public static CSteamID GetSteamID()
		{
			return CSteamID.Nil;
		}
	}

	public static class SteamApps
	{
		static readonly HashSet<uint> s_ownedForTest = new HashSet<uint>();

		public static bool BIsSubscribedApp(AppId_t appID)
		{
			return s_ownedForTest.Contains(appID.m_AppId);
		}

		public static bool BIsDlcInstalled(AppId_t appID)
		{
			return s_ownedForTest.Contains(appID.m_AppId);
		}

		/// <summary>
		/// For tests only: marks an app as owned (or not).
		/// </summary>
		public static void TestSetOwned(AppId_t appID, bool owned)
		{
			if (owned) s_ownedForTest.Add(appID.m_AppId);
			else s_ownedForTest.Remove(appID.m_AppId);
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
