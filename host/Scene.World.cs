// The world-ships-scenes-saves part's scene objects: the scene loader with its loading screen, the
// world clock, zones, ships, the ship duel, tutorials and analytics, the world map's state, its
// encounters and its overview window, and the first map, loaded from data/ as the game's first
// scene would; and what the levels' scene files hold (the harbor's dock, the encounter map's encounter).
using System;
using System.Collections.Generic;
using System.IO;
using Game;
using Game.GameData;
using Game.UI;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Host
{
	public static partial class Start
	{
		/// <summary>The map that the game's first scene is (data/exported/design/gamedata/world).</summary>
		public static readonly Guid FirstMapID = new Guid("00000000-0000-4000-8000-000000000080");
		/// <summary>The harbor, whose scene holds a dock with a sloop moored at it (world10).</summary>
		public static readonly Guid HarborMapID = new Guid("00000000-0000-4000-8000-000000010001");
		public static readonly Guid SloopID = new Guid("00000000-0000-4000-8000-000000010006");
		/// <summary>The map that random encounters load, whose scene holds the encounter and its spawner (world10).</summary>
		public static readonly Guid EncounterMapID = new Guid("00000000-0000-4000-8000-000000010013");

		static partial void BuildWorld(Report report, TextWriter log)
		{
			CreateManager<UILoadingScreen>("UILoadingScreen");
			CreateManager<WorldTime>("WorldTime");
			CreateManager<ZoneManager>("ZoneManager");
			CreateManager<ShipManager>("ShipManager");
			CreateManager<ShipCrewManager>("ShipCrewManager");
			CreateManager<ShipDuelManager>("ShipDuelManager");
			CreateManager<TutorialManager>("TutorialManager");
			// The telemetry settings the scene holds: no collector address and no certificate here, so
			// the manager makes no connector.
			AnalyticsManager analytics = CreateManager<AnalyticsManager>("AnalyticsManager");
			analytics.certificatePath = string.Empty;
			analytics.tableTagLive = string.Empty;
			// The address service is asked on this machine, never at the address the code names.
			analytics.ExternalIpAddressUrl = "http://127.0.0.1/";
			CreateManager<SceneLoadManager>("SceneLoadManager");
			CreateManager<WorldMap>("WorldMap");
			CreateManager<WorldMapGlobal>("WorldMapGlobal");
			RandomEncounterManager encounters = CreateManager<RandomEncounterManager>("RandomEncounterManager");
			encounters.DefaultEncounterMap.ID = EncounterMapID;
		}

		static partial void AfterPlayerWorld(Report report, TextWriter log)
		{
			// A scene file holds the root container of its level: the engine's part when it loads one.
			SceneManager.sceneLoaded -= OnSceneFileLoaded;
			SceneManager.sceneLoaded += OnSceneFileLoaded;

			// The world map overview window: an icon for each map that is a location on the world map,
			// locked until the map is unlocked.
			UICityMapManager overview = AddWired<UICityMapManager>(HudRoot, "UIWorldMapOverview");
			overview.WindowType = WindowType.WorldMapOverview;
			List<MapGameData> maps = new List<MapGameData>();
			ResourceManager.GetGameDataObjects(maps);
			foreach (MapGameData map in maps)
			{
				if (map.GetComponent(typeof(WorldMapLocationComponent)) != null)
				{
					GameObject iconObject = new GameObject(map.DebugName);
					iconObject.SetActive(false);
					iconObject.transform.SetParent(overview.Window.transform, false);
					Wire(iconObject.AddComponent<UIMultiSpriteImageButton>(), 3);
					UIWorldMapIcon icon = iconObject.AddComponent<UIWorldMapIcon>();
					Wire(icon, 3);
					icon.MapType = map.MapType;
					iconObject.SetActive(true);
				}
			}
			log.WriteLine("world map: " + overview.Window.GetComponentsInChildren<UIWorldMapIcon>(true).Length + " map icon(s)");

			// The first scene is the first map's level, already open when the game starts: the scene
			// loader takes it up on its first frame.
			MapGameData firstMap = ResourceManager.GetGameDataObject<MapGameData>(FirstMapID);
			if (firstMap != null)
			{
				SceneManager.LoadScene(firstMap.SceneName, LoadSceneMode.Additive);
				log.WriteLine("first map: " + firstMap.SceneName);
			}
		}

		/// <summary>
		/// The objects a level's scene file holds, created in that scene as the engine loads it: the
		/// level's root container (scenes without map data hold nothing here).
		/// </summary>
		static void OnSceneFileLoaded(Scene scene, LoadSceneMode mode)
		{
			MapGameData mapData = WorldMap.GetMapDataBySceneName(scene.name);
			if (mapData == null)
			{
				return;
			}
			Scene active = SceneManager.GetActiveScene();
			SceneManager.SetActiveScene(scene);
			// The level's container is the current local scene one, as it is in the game (the start's
			// stand-in container of the first scene gives way to it).
			RootObjectContainer root = CreateRootContainer(scene.name, RootObjectContainer.ContainerType.LocalScene, mapData.MapType);
			root.RegisterType();
			// Each level holds the encounters that it shares with other zones (none here).
			GameObject multiZone = new GameObject("MultiZoneEncounterManager");
			root.ParentGameObjectToRootContainer(multiZone);
			multiZone.AddComponent<MultiZoneEncounterManager>();
			if (mapData.ID == HarborMapID)
			{
				CreateDock(root);
			}
			else if (mapData.ID == EncounterMapID)
			{
				CreateEncounter(root);
			}
			SceneManager.SetActiveScene(active);
		}

		/// <summary>
		/// The harbor's dock: a ship spawner with one spawn point, where the sloop is moored.
		/// </summary>
		static void CreateDock(RootObjectContainer root)
		{
			GameObject go = new GameObject("Ships");
			go.SetActive(false);
			root.ParentGameObjectToRootContainer(go);
			ShipSpawner spawner = go.AddComponent<ShipSpawner>();
			Transform dock = new GameObject("Dock").transform;
			dock.SetParent(go.transform, false);
			dock.localPosition = new Vector3(10f, 0f, 20f);
			ShipSpawnPoint point = new ShipSpawnPoint { SpawnPoint = dock, SpawnType = ShipSpawnType.Override };
			point.OverrideSpawn = new ShipGameDataReference();
			point.OverrideSpawn.ID = SloopID;
			spawner.ShipSpawns.Add(point);
			go.SetActive(true);
		}

		/// <summary>
		/// The encounter map's encounter: a standard and an ambush scenario, each with a spawn point
		/// for any creature, and the spawner that reads the active encounter.
		/// </summary>
		static void CreateEncounter(RootObjectContainer root)
		{
			GameObject encounter = new GameObject("Encounter");
			root.ParentGameObjectToRootContainer(encounter);
			encounter.AddComponent<RandomEncounter>().OverrideEncounter = new WorldMapEncounterGameDataReference();
			foreach (EncounterScenarioType type in new[] { EncounterScenarioType.Standard, EncounterScenarioType.Ambush })
			{
				GameObject scenarioObject = new GameObject(type.ToString());
				scenarioObject.transform.SetParent(encounter.transform, false);
				Waypoint spot = new GameObject("Spot").AddComponent<Waypoint>();
				spot.transform.SetParent(scenarioObject.transform, false);
				spot.transform.localPosition = type == EncounterScenarioType.Standard ? new Vector3(3f, 0f, 4f) : new Vector3(-3f, 0f, -4f);
				RandomEncounterScenario scenario = scenarioObject.AddComponent<RandomEncounterScenario>();
				scenario.ScenarioType = type;
				scenario.EncounterSpawns = new[] { new EncounterSpawnPoint { SpawnPoint = spot, SpawnType = EncounterSpawnType.ANY } };
			}
			GameObject spawner = new GameObject("EncounterSpawner");
			spawner.SetActive(false);
			root.ParentGameObjectToRootContainer(spawner);
			spawner.AddComponent<RandomEncounterSpawner>().OverrideEncounter = new WorldMapEncounterGameDataReference();
			spawner.SetActive(true);
		}

		/// <summary>
		/// A level's root container, as its scene file holds it: its type is set before it wakes.
		/// </summary>
		static RootObjectContainer CreateRootContainer(string name, RootObjectContainer.ContainerType type, MapType mapType)
		{
			GameObject go = new GameObject(name);
			go.SetActive(false);
			RootObjectContainer container = go.AddComponent<RootObjectContainer>();
			container.Type = type;
			container.RootMapType = mapType;
			go.SetActive(true);
			return container;
		}
	}
}
