using System;
using System.Collections.Generic;
using Game.GameData;
using Onyx;
using UnityEngine;

namespace Game
{
	/// <summary>
	/// Keeps the zone roots of the loaded zone scene: one root object a map kind, inactive until
	/// its map is the active one. Also finds the zone a map belongs to in the game data.
	/// </summary>
	public class ZoneManager : SingletonBehavior<ZoneManager>
	{
		/// <summary>
		/// An object of a zone (a door, a transition) as the zone graph records it: which object,
		/// on which map, where.
		/// </summary>
		[Serializable]
		public class ReferencedZoneObject
		{
			public string InstanceIDGuidString;
			public MapType MapLocation;
			public string CachedDebugName;
			public Vector3 Position;
		}

		/// <summary>
		/// The root object of one map kind within the zone.
		/// </summary>
		[Serializable]
		public class ZoneRoot
		{
			public MapType Map;
			public GameObject Root;
		}

		public List<ZoneRoot> ZoneRoots = new List<ZoneRoot>();

		public List<ReferencedZoneObject> ReferencedZoneObjects = new List<ReferencedZoneObject>();

		private ZoneRoot m_activeZoneRoot;

		/// <summary>
		/// The zone whose zone map is the map or whose maps include it; null when none does.
		/// </summary>
		public static ZoneGameData GetZoneDataForMap(MapGameData mapData)
		{
			if (mapData == null)
			{
				return null;
			}
			List<ZoneGameData> zones = new List<ZoneGameData>();
			ResourceManager.GetGameDataObjects<ZoneGameData>(zones);
			for (int i = 0; i < zones.Count; i++)
			{
				ZoneGameData zone = zones[i];
				if (zone.ZoneMap == mapData || (zone.MapsInZone != null && zone.MapsInZone.Contains(mapData)))
				{
					return zone;
				}
			}
			return null;
		}

		public bool IsZoneRoot(GameObject gameObject)
		{
			for (int i = 0; i < ZoneRoots.Count; i++)
			{
				if (ZoneRoots[i].Root == gameObject)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Switches on the root of the map kind, and off the one that was on.
		/// </summary>
		public void SetActiveMap(MapType map)
		{
			DeactivateCurrentZoneRoot();
			for (int i = 0; i < ZoneRoots.Count; i++)
			{
				if (ZoneRoots[i].Map == map && ZoneRoots[i].Root != null)
				{
					m_activeZoneRoot = ZoneRoots[i];
					m_activeZoneRoot.Root.SetActive(true);
					return;
				}
			}
		}

		public void DeactivateCurrentZoneRoot()
		{
			if (m_activeZoneRoot != null && m_activeZoneRoot.Root != null)
			{
				m_activeZoneRoot.Root.SetActive(false);
			}
			m_activeZoneRoot = null;
		}
	}
}
