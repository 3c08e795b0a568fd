using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Game.GameData;
using Newtonsoft.Json;
using Onyx;

namespace Game
{
	/// <summary>
	/// The world map's knowledge of the maps: which are hidden and which unlocked (saved with the
	/// game), whether the party may embark, and the lookups of map data by kind and scene name.
	/// ShowFreeWorldMap opens the world map for free travel.
	/// </summary>
	public class WorldMap : SingletonBehavior<WorldMap>, IPersistentData, IPersistentDataJson
	{
		public static readonly Guid TypeID = new Guid("a6d2f8c4-1b3e-4c95-8f07-5e9a3b6d2c81");
		public const int SaveVersion = 1;

		public bool EmbarkEnabled = true;

		/// <summary>
		/// Whether the world map was opened for free travel (rather than to leave a map by an exit).
		/// </summary>
		public bool IsFreeWorldMap { get; private set; }

		private Dictionary<Guid, MapVisibilityType> m_visibility = new Dictionary<Guid, MapVisibilityType>();

		protected override void OnyxAwake()
		{
			base.OnyxAwake();
			GameState.OnLevelLoaded.Subscribe(OnLevelLoaded);
		}

		protected override void OnyxDestroy()
		{
			GameState.OnLevelLoaded.UnsubscribeSafe(OnLevelLoaded);
			base.OnyxDestroy();
		}

		/// <summary>
		/// A map the party has entered is unlocked on the world map.
		/// </summary>
		private void OnLevelLoaded(string sceneName)
		{
			SetVisibility(GetMapDataBySceneName(sceneName), MapVisibilityType.Unlocked);
		}

		public static bool IsUnlockedType(MapVisibilityType visibility)
		{
			return visibility == MapVisibilityType.Unlocked;
		}

		public static bool IsVisibleType(MapVisibilityType visibility)
		{
			return visibility != MapVisibilityType.Hidden;
		}

		/// <summary>
		/// The first map of the kind; null when there is none.
		/// </summary>
		public static MapGameData GetMapData(MapType mapType)
		{
			List<MapGameData> maps = new List<MapGameData>();
			ResourceManager.GetGameDataObjects<MapGameData>(maps);
			for (int i = 0; i < maps.Count; i++)
			{
				if (maps[i].MapType == mapType)
				{
					return maps[i];
				}
			}
			return null;
		}

		public static MapGameData GetMapData(string sceneName)
		{
			return GetMapDataBySceneName(sceneName);
		}

		/// <summary>
		/// The map whose scene has the name (compared without case); null when there is none.
		/// </summary>
		public static MapGameData GetMapDataBySceneName(string sceneName)
		{
			if (string.IsNullOrEmpty(sceneName))
			{
				return null;
			}
			List<MapGameData> maps = new List<MapGameData>();
			ResourceManager.GetGameDataObjects<MapGameData>(maps);
			for (int i = 0; i < maps.Count; i++)
			{
				if (string.Equals(maps[i].SceneName, sceneName, StringComparison.OrdinalIgnoreCase))
				{
					return maps[i];
				}
			}
			return null;
		}

		public MapVisibilityType GetVisibility(MapGameData mapData)
		{
			MapVisibilityType visibility;
			if (mapData != null && m_visibility.TryGetValue(mapData.ID, out visibility))
			{
				return visibility;
			}
			return MapVisibilityType.Hidden;
		}

		public MapVisibilityType GetVisibility(MapType mapType)
		{
			return GetVisibility(GetMapData(mapType));
		}

		public void SetVisibility(MapGameData mapData, MapVisibilityType visibility)
		{
			if (mapData != null)
			{
				m_visibility[mapData.ID] = visibility;
			}
		}

		/// <summary>
		/// Opens the world map, for free travel or not.
		/// </summary>
		public void ShowFreeWorldMap(bool free)
		{
			IsFreeWorldMap = free;
			MapGameData worldMap = GetMapData(MapType.WorldMap);
			if (worldMap != null && SceneLoadManager.Instance != null)
			{
				GameState.ChangeLevel(worldMap);
			}
		}

		#region IPersistentData
		public Guid GetTypeID()
		{
			return TypeID;
		}

		public int GetSaveVersion()
		{
			return SaveVersion;
		}

		public void PreSave()
		{
		}

		public void PostLoad()
		{
		}

		public bool ShouldSave()
		{
			return true;
		}

		public void Save(BinaryWriter writer)
		{
			PersistentUtils.WriteBool(writer, EmbarkEnabled);
			PersistentUtils.WriteInt(writer, m_visibility.Count);
			foreach (KeyValuePair<Guid, MapVisibilityType> pair in m_visibility)
			{
				PersistentUtils.WriteGuid(writer, pair.Key);
				PersistentUtils.WriteInt(writer, (int)pair.Value);
			}
		}

		public void Load(BinaryReader reader, int version)
		{
			EmbarkEnabled = PersistentUtils.ReadBool(reader);
			m_visibility.Clear();
			int count = PersistentUtils.ReadInt(reader);
			for (int i = 0; i < count; i++)
			{
				Guid id = PersistentUtils.ReadGuid(reader);
				m_visibility[id] = (MapVisibilityType)PersistentUtils.ReadInt(reader);
			}
		}

		public void SaveJson(StringBuilder writer)
		{
			PersistentUtils.WriteJsonBool(writer, "EmbarkEnabled", EmbarkEnabled);
			PersistentUtils.WriteJsonComma(writer);
			PersistentUtils.WriteJsonArrayBegin(writer, "Visibility");
			bool first = true;
			foreach (KeyValuePair<Guid, MapVisibilityType> pair in m_visibility)
			{
				if (!first)
				{
					PersistentUtils.WriteJsonComma(writer);
				}
				first = false;
				PersistentUtils.WriteJsonObjectBegin(writer);
				PersistentUtils.WriteJsonGuid(writer, "Map", pair.Key);
				PersistentUtils.WriteJsonComma(writer);
				PersistentUtils.WriteJsonEnum(writer, "State", pair.Value);
				PersistentUtils.WriteJsonObjectEnd(writer);
			}
			PersistentUtils.WriteJsonArrayEnd(writer);
		}

		public void LoadJson(JsonTextReader jsonReader)
		{
			m_visibility.Clear();
			int depth = jsonReader.Depth;
			Guid map = Guid.Empty;
			while (jsonReader.Read())
			{
				if (jsonReader.TokenType == JsonToken.PropertyName)
				{
					string propertyName = jsonReader.Value as string;
					if (propertyName == "EmbarkEnabled")
					{
						EmbarkEnabled = jsonReader.ReadAsBoolean().Value;
					}
					else if (propertyName == "Map")
					{
						map = new Guid(jsonReader.ReadAsString());
					}
					else if (propertyName == "State")
					{
						m_visibility[map] = (MapVisibilityType)Enum.Parse(typeof(MapVisibilityType), jsonReader.ReadAsString());
					}
				}
				else if (jsonReader.TokenType == JsonToken.EndObject && jsonReader.Depth <= depth)
				{
					break;
				}
			}
		}
		#endregion
	}
}
