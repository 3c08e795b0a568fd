/*
 * Wraps one map record as a read-only view. AssignComponentLinks looks up the attached
 * WorldMapLocationComponent and MapDataComponent, and each map property then reads its value from
 * one of those two on every call, keeping no copy here. Only the display name comes from the
 * location component; the rest come from the map data component. The two helper methods derive
 * their answers from MapType and IsRandomEncounterMap. Until AssignComponentLinks has run, the
 * component properties are null and every pass-through throws, so it must be called before any of
 * them.
 */
using System;
using System.Collections.Generic;
using Onyx;

namespace Game.GameData
{
	/// <summary>
	/// A playable map: its scene, load screen, audio, weather and rules for camping, stash and scaling.
	/// </summary>
	public class MapGameData : GameDataObject
	{
		public const string DataTypeID = "c9be807c-96ed-40f6-bb0d-30ede3b0d75c";

		private static MapGameData s_empty;

		/// <summary>
		/// Built on first read and kept in s_empty, so every later read returns that same instance,
		/// initialised once through InitEmptyGameDataObject.
		/// </summary>
		public static MapGameData Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new MapGameData();
					s_empty.InitEmptyGameDataObject();
				}
				return s_empty;
			}
		}

		public WorldMapLocationComponent WorldMapLocationComponent { get; private set; }
		public MapDataComponent MapDataComponent { get; private set; }

		/// <summary>
		/// An integer string-table id, not text; GetDisplayName on the next line turns it into text
		/// through the location component.
		/// </summary>
		public int DisplayName { get { return WorldMapLocationComponent.DisplayName; } }
		public string GetDisplayName() { return WorldMapLocationComponent.GetDisplayName(); }
		public MapType MapType { get { return MapDataComponent.MapType; } }
		public string SceneName { get { return MapDataComponent.SceneName; } }
		public string Path { get { return MapDataComponent.Path; } }
		public List<MapGameData> ScenesToPreload { get { return MapDataComponent.ScenesToPreload; } }
		public LoadScreenGameData LoadScreen { get { return MapDataComponent.LoadScreen; } }
		public string DiscordImageKey { get { return MapDataComponent.DiscordImageKey; } }
		public bool GrantsExplorationXp { get { return MapDataComponent.GrantsExplorationXp; } }
		public AudioSceneGameData AudioData { get { return MapDataComponent.AudioData; } }
		public WeatherForecastGameData WeatherForecast { get { return MapDataComponent.WeatherForecast; } }
		public bool CanCamp { get { return MapDataComponent.CanCamp; } }
		public bool CanAccessStash { get { return MapDataComponent.CanAccessStash; } }
		public bool Interior { get { return MapDataComponent.Interior; } }
		public bool IsSeaMap { get { return MapDataComponent.IsSeaMap; } }
		public bool IsRandomEncounterMap { get { return MapDataComponent.IsRandomEncounterMap; } }
		public bool IsCritPathArea { get { return MapDataComponent.IsCritPathArea; } }
		public bool HasShipCrew { get { return MapDataComponent.HasShipCrew; } }
		public bool ShowOnCityMap { get { return MapDataComponent.ShowOnCityMap; } }
		public GameDifficulty StoryTimeSpawnSetting { get { return MapDataComponent.StoryTimeSpawnSetting; } }
		public CharacterLevelScalingTableGameData OverridePlayerLevelBasedScalingTable { get { return MapDataComponent.OverridePlayerLevelBasedScalingTable; } }
		public PartySizeLevelScalingTableGameData OverridePartySizeBasedScalingTable { get { return MapDataComponent.OverridePartySizeBasedScalingTable; } }
		public int ExpectedPlayerLevel { get { return MapDataComponent.ExpectedPlayerLevel; } }
		public int ExpectedPartySize { get { return MapDataComponent.ExpectedPartySize; } }
		public List<MapGameData> AdditiveSceneLayers { get { return MapDataComponent.AdditiveSceneLayers; } }
		public bool IncludedInBeta { get { return MapDataComponent.IncludedInBeta; } }
		public bool CanStartDLC { get { return MapDataComponent.CanStartDLC; } }

		/// <summary>
		/// True only for MapType.WorldMap; every other map type gives false.
		/// </summary>
		public bool IsWorldMap()
		{
			return MapType == MapType.WorldMap;
		}

		/// <summary>
		/// A random encounter map is laid out anew each time it is entered; every other map gets back
		/// the state it was left in.
		/// </summary>
		public bool ShouldRestorePersistentDataOnTransition()
		{
			// Example: a map whose data has IsRandomEncounterMap set gives false here, and any map
			// with it unset gives true.
			return !IsRandomEncounterMap;
		}

		/// <summary>
		/// A missing component falls back to its Empty, so the pass-throughs never read null.
		/// </summary>
		public override void AssignComponentLinks()
		{
			base.AssignComponentLinks();

			// The as-cast turns both a missing component and one of another type into null, and
			// the check below then replaces that null.
			WorldMapLocationComponent = GetComponent(typeof(WorldMapLocationComponent)) as WorldMapLocationComponent;
			if (WorldMapLocationComponent == null)
			{
				WorldMapLocationComponent = Game.GameData.WorldMapLocationComponent.Empty;
			}

			// Same pattern for the map data component; without this fallback every property from
			// MapType down to CanStartDLC would throw when read.
			MapDataComponent = GetComponent(typeof(MapDataComponent)) as MapDataComponent;
			if (MapDataComponent == null)
			{
				MapDataComponent = Game.GameData.MapDataComponent.Empty;
			}
		}
	}
}
