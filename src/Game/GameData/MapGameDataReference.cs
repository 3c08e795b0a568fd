/*
 * Holds a serializable link to one map data object by its ID and resolves it lazily. The first
 * read of Data, of either component property or of any map setting asks the ResourceManager for
 * the object with that ID. A missing object, or one of another type, is replaced by
 * MapGameData.Empty, and in play mode the ID is then cleared. The result is cached in m_data, so
 * later reads skip the lookup until AssignReference is called again. Every map setting below reads
 * through MapDataComponent and so follows the same path.
 */
using UnityEngine;
using System;
using Onyx;
using System.Collections.Generic;

namespace Game.GameData
{
	[System.Serializable]
	public class MapGameDataReference : GameDataReference
	{
		#region Static Fields

		/// <summary>
		/// Parsed once from the constant GUID string. GetDataTypes returns this same array to every
		/// instance and every caller.
		/// </summary>
		static Guid[] s_dataTypeIDs = new Guid[] { new Guid( MapGameData.DataTypeID ) };

		#endregion Static Fields

		#region Fields

		/// <summary>
		/// Null until the first resolve. After AssignReference it holds either the looked-up object
		/// or MapGameData.Empty.
		/// </summary>
		private MapGameData m_data = null;

		#endregion Fields

		#region Public Methods

		public MapGameDataReference()
		{
		}

		public override Guid[] GetDataTypes()
		{
			return s_dataTypeIDs;
		}
		
		/// <summary>
		/// Returns Data rather than the field, so a read from the base class also triggers the lazy
		/// resolve.
		/// </summary>
		protected override GameDataObject GetGameDataObject()
		{
			return Data;
		}

		/// <summary>
		/// Runs the base step first, then looks the ID up.
		/// </summary>
		public override void AssignReference()
		{
			base.AssignReference();

			// The 'as' cast yields null both when no object has this ID and when the object has
			// another type, and both cases take the fallback below.
			m_data = ResourceManager.GetGameDataObject( ID ) as MapGameData;

			if ( m_data == null )
			{
				m_data = MapGameData.Empty;

				// In play mode the unmatched ID is cleared to Guid.Empty. Outside play mode the ID
				// is left as set, and only the cached data changes.
				if ( Application.isPlaying )
				{
					ID = Guid.Empty;
				}
			}
		}

		#endregion Public Methods

		#region Public Properties

		public MapGameData Data
		{
			get
			{
				// Once m_data holds the found object or the fallback, later reads return it
				// without another lookup.
				if ( m_data != null )
				{
					return m_data;
				}

				AssignReference();

				return m_data;
			}
		}

		#region WorldMapLocationComponent

		public WorldMapLocationComponent WorldMapLocationComponent
		{
			get
			{
				if ( m_data != null )
				{
					return m_data.WorldMapLocationComponent;
				}

				// Same lazy path as Data. An unresolved reference reads the component from the
				// fallback object.
				AssignReference();

				return m_data.WorldMapLocationComponent;
			}
		}

		#endregion WorldMapLocationComponent

		#region MapDataComponent

		public MapDataComponent MapDataComponent
		{
			get
			{
				if ( m_data != null )
				{
					return m_data.MapDataComponent;
				}

				AssignReference();

				return m_data.MapDataComponent;
			}
		}

		/// <summary>
		/// Each setting from here on goes through MapDataComponent, so on a fresh reference the
		/// first one read performs the lookup.
		/// </summary>
		public MapType MapType
		{
			get { return MapDataComponent.MapType; }
		}

		public string SceneName
		{
			get { return MapDataComponent.SceneName; }
		}

		public string Path
		{
			get { return MapDataComponent.Path; }
		}

		/// <summary>
		/// Reads the list from the component each time it is called, resolving the reference first
		/// if needed.
		/// </summary>
		public List<MapGameData> ScenesToPreload
		{
			get { return MapDataComponent.ScenesToPreload; }
		}

		public LoadScreenGameData LoadScreen
		{
			get { return MapDataComponent.LoadScreen; }
		}

		public Guid LoadScreenID
		{
			get { return MapDataComponent.LoadScreenID; }
		}

		public string DiscordImageKey
		{
			get { return MapDataComponent.DiscordImageKey; }
		}
		
		public bool GrantsExplorationXp
		{
			get { return MapDataComponent.GrantsExplorationXp; }
		}

		public AudioSceneGameData AudioData
		{
			get { return MapDataComponent.AudioData; }
		}

		public Guid AudioDataID
		{
			get { return MapDataComponent.AudioDataID; }
		}

		public WeatherForecastGameData WeatherForecast
		{
			get { return MapDataComponent.WeatherForecast; }
		}
		
		public Guid WeatherForecastID
		{
			get { return MapDataComponent.WeatherForecastID; }
		}

		public bool CanCamp
		{
			get { return MapDataComponent.CanCamp; }
		}

		public bool CanAccessStash
		{
			get { return MapDataComponent.CanAccessStash; }
		}

		public bool Interior
		{
			get { return MapDataComponent.Interior; }
		}

		public bool IsSeaMap
		{
			get { return MapDataComponent.IsSeaMap; }
		}

		public bool IsRandomEncounterMap
		{
			get { return MapDataComponent.IsRandomEncounterMap; }
		}

		public bool IsCritPathArea
		{
			get { return MapDataComponent.IsCritPathArea; }
		}

		public bool HasShipCrew
		{
			get { return MapDataComponent.HasShipCrew; }
		}

		public bool ShowOnCityMap
		{
			get { return MapDataComponent.ShowOnCityMap; }
		}

		public int CityMapOverrideName
		{
			get { return MapDataComponent.CityMapOverrideName; }
		}
		
		/// <summary>
		/// The int property above and these two methods all come from the component. The overload
		/// passes the gender through unchanged.
		/// </summary>
		public string GetCityMapOverrideName()
		{
			return MapDataComponent.GetCityMapOverrideName();
		}

		public string GetCityMapOverrideName(Gender gender)
		{
			return MapDataComponent.GetCityMapOverrideName(gender);
		}

		public GameDifficulty StoryTimeSpawnSetting
		{
			get { return MapDataComponent.StoryTimeSpawnSetting; }
		}

		public CharacterLevelScalingTableGameData OverridePlayerLevelBasedScalingTable
		{
			get { return MapDataComponent.OverridePlayerLevelBasedScalingTable; }
		}

		public Guid OverridePlayerLevelBasedScalingTableID
		{
			get { return MapDataComponent.OverridePlayerLevelBasedScalingTableID; }
		}

		public PartySizeLevelScalingTableGameData OverridePartySizeBasedScalingTable
		{
			get { return MapDataComponent.OverridePartySizeBasedScalingTable; }
		}

		public Guid OverridePartySizeBasedScalingTableID
		{
			get { return MapDataComponent.OverridePartySizeBasedScalingTableID; }
		}

		public int ExpectedPlayerLevel
		{
			get { return MapDataComponent.ExpectedPlayerLevel; }
		}

		public int ExpectedPartySize
		{
			get { return MapDataComponent.ExpectedPartySize; }
		}

		/// <summary>
		/// Like ScenesToPreload, this list is read from the component on each call.
		/// </summary>
		public List<MapGameData> AdditiveSceneLayers
		{
			get { return MapDataComponent.AdditiveSceneLayers; }
		}

		public bool IncludedInBeta
		{
			get { return MapDataComponent.IncludedInBeta; }
		}

		public bool CanStartDLC
		{
			get { return MapDataComponent.CanStartDLC; }
		}

		#endregion MapDataComponent

		#endregion Public Properties
	}
}
