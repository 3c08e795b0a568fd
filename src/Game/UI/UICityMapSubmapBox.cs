using System.Collections.Generic;
using Game.GameData;
using Onyx;
using UnityEngine;

namespace Game.UI
{
	/// <summary>
	/// The box of a city map that lists the scenes of one zone (those shown on the city map) for
	/// the player to pick from. A scene can be highlighted from its icon on the map.
	/// </summary>
	public class UICityMapSubmapBox : MonoBehaviour
	{
		[Tooltip("Makes one entry per scene.")]
		public UIPopulator ScenePopulator;

		private CityMapZoneGameData m_zone;

		private readonly List<MapGameData> m_maps = new List<MapGameData>();

		private readonly HashSet<MapGameData> m_forceHighlight = new HashSet<MapGameData>();

		public CityMapZoneGameData Zone
		{
			get { return m_zone; }
		}

		/// <summary>
		/// The scenes of the zone that the city map offers.
		/// </summary>
		public static List<MapGameData> GetAvailableScenes(CityMapZoneGameData zone)
		{
			List<MapGameData> scenes = new List<MapGameData>();
			if (zone != null && zone.Maps != null)
			{
				for (int i = 0; i < zone.Maps.Count; i++)
				{
					if (!DataObject.IsNullOrEmpty(zone.Maps[i]) && zone.Maps[i].ShowOnCityMap)
					{
						scenes.Add(zone.Maps[i]);
					}
				}
			}
			return scenes;
		}

		/// <summary>
		/// True when the zone offers no choice, so its icon travels straight to its main map.
		/// </summary>
		public static bool IsOnlyOneSceneAvailable(CityMapZoneGameData zone)
		{
			return GetAvailableScenes(zone).Count <= 1;
		}

		public bool IsShowingOrWillShow(CityMapZoneGameData zone)
		{
			return isActiveAndEnabled && m_zone == zone;
		}

		public void Show(CityMapZoneGameData zone)
		{
			m_zone = zone;
			m_maps.Clear();
			m_maps.AddRange(GetAvailableScenes(zone));
			gameObject.SetActive(true);
			if (ScenePopulator != null)
			{
				ScenePopulator.Populate(m_maps.Count);
				for (int i = 0; i < m_maps.Count; i++)
				{
					TMPro.TMP_Text label = ScenePopulator.GetClone(i).GetComponentInChildren<TMPro.TMP_Text>();
					if (label != null)
					{
						label.text = m_maps[i].GetDisplayName();
					}
				}
			}
		}

		public void Hide()
		{
			m_zone = null;
			m_maps.Clear();
			m_forceHighlight.Clear();
			gameObject.SetActive(false);
		}

		public void SetMapForceHighlight(MapGameData map, bool state)
		{
			if (state)
			{
				m_forceHighlight.Add(map);
			}
			else
			{
				m_forceHighlight.Remove(map);
			}
		}
	}
}
