// The world-ships-scenes-saves part's scene objects: the scene loader with its loading screen, the
// world clock, zones, ships, the ship duel, tutorials and analytics, and the first map, loaded
// from data/ as the game's first scene would.
using System;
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

		static partial void BuildWorld(Report report, TextWriter log)
		{
			CreateManager<UILoadingScreen>("UILoadingScreen");
			CreateManager<WorldTime>("WorldTime");
			CreateManager<ZoneManager>("ZoneManager");
			CreateManager<ShipManager>("ShipManager");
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
		}

		static partial void AfterPlayerWorld(Report report, TextWriter log)
		{
			// A scene file holds the root container of its level: the engine's part when it loads one.
			SceneManager.sceneLoaded -= OnSceneFileLoaded;
			SceneManager.sceneLoaded += OnSceneFileLoaded;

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
			CreateRootContainer(scene.name, RootObjectContainer.ContainerType.LocalScene, mapData.MapType).RegisterType();
			SceneManager.SetActiveScene(active);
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
