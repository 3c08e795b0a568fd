using System.Collections.Generic;
using Game.GameData;
using Onyx;
using UnityEngine;

namespace Game.UI
{
	/// <summary>
	/// The map window of one city: its zones as icons, the submap box that lists a zone's scenes,
	/// and travel to the chosen scene. Each city has its own window; GetMapWindowForCity finds it.
	/// </summary>
	public class UICityMapManager : UIHudWindow
	{
		[Tooltip("The city this window shows.")]
		[SerializeField]
		private string m_cityID = string.Empty;

		public UICityMapSubmapBox SubmapBox;

		/// <summary>
		/// The map the cursor is over, previewed as the destination.
		/// </summary>
		public MapGameData PreviewDestination { get; set; }

		private static readonly List<CityMapZoneGameData> s_zoneBuffer = new List<CityMapZoneGameData>();

		public CityGameData City
		{
			get
			{
				System.Guid id;
				return System.Guid.TryParse(m_cityID, out id) ? ResourceManager.GetGameDataObject<CityGameData>(id) : null;
			}
		}

		/// <summary>
		/// The city whose zones include the map (as a zone's main map or one of its scenes), or
		/// null when none does.
		/// </summary>
		public static CityGameData GetCityForMap(MapGameData map)
		{
			if (DataObject.IsNullOrEmpty(map))
			{
				return null;
			}
			s_zoneBuffer.Clear();
			ResourceManager.GetGameDataObjects(s_zoneBuffer);
			for (int i = 0; i < s_zoneBuffer.Count; i++)
			{
				CityMapZoneGameData zone = s_zoneBuffer[i];
				if (zone.MainMap == map || (zone.Maps != null && zone.Maps.Contains(map)))
				{
					return zone.City;
				}
			}
			return null;
		}

		/// <summary>
		/// The map window of the city, or null when the UI has none.
		/// </summary>
		public static UIHudWindow GetMapWindowForCity(CityGameData city)
		{
			if (DataObject.IsNullOrEmpty(city))
			{
				return null;
			}
			foreach (UICityMapManager window in Object.FindObjectsOfType<UICityMapManager>())
			{
				if (window.City == city)
				{
					return window;
				}
			}
			return null;
		}

		/// <summary>
		/// Closes the window and goes to the map.
		/// </summary>
		public void TravelTo(MapGameData map)
		{
			if (DataObject.IsNullOrEmpty(map))
			{
				return;
			}
			PreviewDestination = null;
			HideWindow();
			if (GameState.Instance == null || GameState.Instance.CurrentMap != map)
			{
				GameState.ChangeLevel(map);
			}
		}

		protected override bool Hide(bool forced)
		{
			if (SubmapBox != null)
			{
				SubmapBox.Hide();
			}
			return base.Hide(forced);
		}
	}
}
