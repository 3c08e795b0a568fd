/*
 * Describes one map: Parse reads scalar settings and the GUIDs of related data from JSON, then
 * UpdateReferences resolves those GUIDs through an IGameDataProvider into the object properties,
 * so the object-valued properties match the data only after that second call. Single references
 * fall back to their type's Empty, while the two lists drop IDs that do not resolve, so neither
 * list holds null. InitEmptyComponent gives the shared Empty instance empty lists and Empty
 * references. CityMapOverrideName has a plain and a gendered lookup in the Maps string table.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Onyx;

namespace Game.GameData
{
	/// <summary>
	/// Scene, loading, audio, weather and rule settings of one map.
	/// </summary>
	public class MapDataComponent : GameDataComponent
	{
		private static MapDataComponent s_empty;

		public static MapDataComponent Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new MapDataComponent();
					s_empty.InitEmptyComponent();
				}
				return s_empty;
			}
		}

		public MapType MapType { get; private set; }
		public string SceneName { get; private set; }
		public string Path { get; private set; }
		/// <summary>
		/// Only the ID list comes from the data; after resolution the object list can be shorter
		/// than it, so indexes in the two lists need not line up once any ID fails to resolve.
		/// </summary>
		public List<MapGameData> ScenesToPreload { get; private set; }
		public List<Guid> ScenesToPreloadIDs { get; private set; }
		public LoadScreenGameData LoadScreen { get; private set; }
		public Guid LoadScreenID { get; private set; }
		public string DiscordImageKey { get; private set; }
		public bool GrantsExplorationXp { get; private set; }
		public AudioSceneGameData AudioData { get; private set; }
		public Guid AudioDataID { get; private set; }
		public WeatherForecastGameData WeatherForecast { get; private set; }
		public Guid WeatherForecastID { get; private set; }
		public bool CanCamp { get; private set; }
		public bool CanAccessStash { get; private set; }
		public bool Interior { get; private set; }
		public bool IsSeaMap { get; private set; }
		public bool IsRandomEncounterMap { get; private set; }
		public bool IsCritPathArea { get; private set; }
		public bool HasShipCrew { get; private set; }
		public bool ShowOnCityMap { get; private set; }
		public int CityMapOverrideName { get; private set; }
		public StringTableType CityMapOverrideNameStringTable { get { return StringTableType.Maps; } }
		public string GetCityMapOverrideName() { return StringTableManager.GetText(CityMapOverrideNameStringTable, CityMapOverrideName); }
		public string GetCityMapOverrideName(Gender gender) { return StringTableManager.GetText(CityMapOverrideNameStringTable, CityMapOverrideName, gender); }
		public GameDifficulty StoryTimeSpawnSetting { get; private set; }
		public CharacterLevelScalingTableGameData OverridePlayerLevelBasedScalingTable { get; private set; }
		public Guid OverridePlayerLevelBasedScalingTableID { get; private set; }
		public PartySizeLevelScalingTableGameData OverridePartySizeBasedScalingTable { get; private set; }
		public Guid OverridePartySizeBasedScalingTableID { get; private set; }
		public int ExpectedPlayerLevel { get; private set; }
		public int ExpectedPartySize { get; private set; }
		/// <summary>
		/// Built like ScenesToPreload: it keeps the order of AdditiveSceneLayersIDs but leaves out
		/// any ID that fails to resolve.
		/// </summary>
		public List<MapGameData> AdditiveSceneLayers { get; private set; }
		public List<Guid> AdditiveSceneLayersIDs { get; private set; }
		public bool IncludedInBeta { get; private set; }
		public bool CanStartDLC { get; private set; }

		/// <summary>
		/// Both lists are made anew on each call, so a second call replaces them instead of
		/// appending, and a null ID list gives an empty list. Example: IDs [a, b, c] where b
		/// resolves to something that is not a MapGameData give [A, C].
		/// </summary>
		public override void UpdateReferences(IGameDataProvider gameDataManager)
		{
			ScenesToPreload = new List<MapGameData>();
			if (ScenesToPreloadIDs != null)
			{
				// An ID that does not resolve to this type is left out of the list.
				for (int i = 0; i < ScenesToPreloadIDs.Count; i++)
				{
					MapGameData data = gameDataManager.GetGameDataObject(ScenesToPreloadIDs[i]) as MapGameData;
					if (data != null)
					{
						ScenesToPreload.Add(data);
					}
				}
			}

			// Each single reference falls back to its type's Empty, so these properties are not
			// null after this call, whether the lookup misses or finds another type.
			LoadScreen = gameDataManager.GetGameDataObject(LoadScreenID) as LoadScreenGameData;
			if (LoadScreen == null)
			{
				LoadScreen = LoadScreenGameData.Empty;
			}

			AudioData = gameDataManager.GetGameDataObject(AudioDataID) as AudioSceneGameData;
			if (AudioData == null)
			{
				AudioData = AudioSceneGameData.Empty;
			}

			WeatherForecast = gameDataManager.GetGameDataObject(WeatherForecastID) as WeatherForecastGameData;
			if (WeatherForecast == null)
			{
				WeatherForecast = WeatherForecastGameData.Empty;
			}

			OverridePlayerLevelBasedScalingTable = gameDataManager.GetGameDataObject(OverridePlayerLevelBasedScalingTableID) as CharacterLevelScalingTableGameData;
			if (OverridePlayerLevelBasedScalingTable == null)
			{
				OverridePlayerLevelBasedScalingTable = CharacterLevelScalingTableGameData.Empty;
			}

			OverridePartySizeBasedScalingTable = gameDataManager.GetGameDataObject(OverridePartySizeBasedScalingTableID) as PartySizeLevelScalingTableGameData;
			if (OverridePartySizeBasedScalingTable == null)
			{
				OverridePartySizeBasedScalingTable = PartySizeLevelScalingTableGameData.Empty;
			}

			AdditiveSceneLayers = new List<MapGameData>();
			if (AdditiveSceneLayersIDs != null)
			{
				// An ID that does not resolve to this type is left out of the list.
				for (int i = 0; i < AdditiveSceneLayersIDs.Count; i++)
				{
					MapGameData data = gameDataManager.GetGameDataObject(AdditiveSceneLayersIDs[i]) as MapGameData;
					if (data != null)
					{
						AdditiveSceneLayers.Add(data);
					}
				}
			}
		}

		/// <summary>
		/// Prepares the shared Empty instance: lists are allocated, so iterating them gives no
		/// items instead of a null error, and references point at each type's Empty. MapType, the
		/// flags and the other numbers keep their defaults, and only CityMapOverrideName is set to
		/// -1.
		/// </summary>
		protected override void InitEmptyComponent()
		{
			ScenesToPreload = new List<MapGameData>();
			ScenesToPreloadIDs = new List<Guid>();
			LoadScreen = LoadScreenGameData.Empty;
			AudioData = AudioSceneGameData.Empty;
			WeatherForecast = WeatherForecastGameData.Empty;
			CityMapOverrideName = -1;
			OverridePlayerLevelBasedScalingTable = CharacterLevelScalingTableGameData.Empty;
			OverridePartySizeBasedScalingTable = PartySizeLevelScalingTableGameData.Empty;
			AdditiveSceneLayers = new List<MapGameData>();
			AdditiveSceneLayersIDs = new List<Guid>();
		}

		/// <summary>
		/// Reads until the first EndObject; known keys are read and unknown ones go to
		/// JsonUtilities.DiscardNextBlock. Enum keys go through Enum.Parse, which throws on text
		/// that is neither a member name nor a number. Booleans and ints use .Value, which throws
		/// on a JSON null. GUID keys use new Guid, which throws on malformed text.
		/// </summary>
		public override void Parse(JsonTextReader jsonReader)
		{
			while (jsonReader.Read())
			{
				if (jsonReader.TokenType == JsonToken.PropertyName)
				{
					string propertyName = jsonReader.Value as string;
					if (propertyName.Equals("MapType"))
					{
						MapType = (MapType)Enum.Parse(typeof(MapType), jsonReader.ReadAsString());
					}
					else if (propertyName.Equals("SceneName"))
					{
						SceneName = jsonReader.ReadAsString();
					}
					else if (propertyName.Equals("Path"))
					{
						Path = jsonReader.ReadAsString();
					}
					else if (propertyName.Equals("ScenesToPreloadIDs"))
					{
						// The parsed list replaces whatever list the property held before, such as
						// the one set by InitEmptyComponent.
						ScenesToPreloadIDs = GameDataObject.ParseGuidArray(jsonReader);
					}
					else if (propertyName.Equals("LoadScreenID"))
					{
						LoadScreenID = new Guid(jsonReader.ReadAsString());
					}
					else if (propertyName.Equals("DiscordImageKey"))
					{
						DiscordImageKey = jsonReader.ReadAsString();
					}
					else if (propertyName.Equals("GrantsExplorationXp"))
					{
						GrantsExplorationXp = jsonReader.ReadAsBoolean().Value;
					}
					else if (propertyName.Equals("AudioDataID"))
					{
						AudioDataID = new Guid(jsonReader.ReadAsString());
					}
					else if (propertyName.Equals("WeatherForecastID"))
					{
						WeatherForecastID = new Guid(jsonReader.ReadAsString());
					}
					else if (propertyName.Equals("CanCamp"))
					{
						CanCamp = jsonReader.ReadAsBoolean().Value;
					}
					else if (propertyName.Equals("CanAccessStash"))
					{
						CanAccessStash = jsonReader.ReadAsBoolean().Value;
					}
					else if (propertyName.Equals("Interior"))
					{
						Interior = jsonReader.ReadAsBoolean().Value;
					}
					else if (propertyName.Equals("IsSeaMap"))
					{
						IsSeaMap = jsonReader.ReadAsBoolean().Value;
					}
					else if (propertyName.Equals("IsRandomEncounterMap"))
					{
						IsRandomEncounterMap = jsonReader.ReadAsBoolean().Value;
					}
					else if (propertyName.Equals("IsCritPathArea"))
					{
						IsCritPathArea = jsonReader.ReadAsBoolean().Value;
					}
					else if (propertyName.Equals("HasShipCrew"))
					{
						HasShipCrew = jsonReader.ReadAsBoolean().Value;
					}
					else if (propertyName.Equals("ShowOnCityMap"))
					{
						ShowOnCityMap = jsonReader.ReadAsBoolean().Value;
					}
					else if (propertyName.Equals("CityMapOverrideName"))
					{
						CityMapOverrideName = jsonReader.ReadAsInt32().Value;
					}
					else if (propertyName.Equals("StoryTimeSpawnSetting"))
					{
						StoryTimeSpawnSetting = (GameDifficulty)Enum.Parse(typeof(GameDifficulty), jsonReader.ReadAsString());
					}
					else if (propertyName.Equals("OverridePlayerLevelBasedScalingTableID"))
					{
						OverridePlayerLevelBasedScalingTableID = new Guid(jsonReader.ReadAsString());
					}
					else if (propertyName.Equals("OverridePartySizeBasedScalingTableID"))
					{
						OverridePartySizeBasedScalingTableID = new Guid(jsonReader.ReadAsString());
					}
					else if (propertyName.Equals("ExpectedPlayerLevel"))
					{
						ExpectedPlayerLevel = jsonReader.ReadAsInt32().Value;
					}
					else if (propertyName.Equals("ExpectedPartySize"))
					{
						ExpectedPartySize = jsonReader.ReadAsInt32().Value;
					}
					else if (propertyName.Equals("AdditiveSceneLayersIDs"))
					{
						AdditiveSceneLayersIDs = GameDataObject.ParseGuidArray(jsonReader);
					}
					else if (propertyName.Equals("IncludedInBeta"))
					{
						IncludedInBeta = jsonReader.ReadAsBoolean().Value;
					}
					else if (propertyName.Equals("CanStartDLC"))
					{
						CanStartDLC = jsonReader.ReadAsBoolean().Value;
					}
					else
					{
						JsonUtilities.DiscardNextBlock(jsonReader);
					}
				}
				else if (jsonReader.TokenType == JsonToken.EndObject)
				{
					return;
				}
			}
		}
	}
}
