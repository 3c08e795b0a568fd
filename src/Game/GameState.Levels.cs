using Game.GameData;
using Onyx;

namespace Game
{
	public partial class GameState
	{
		public static OnyxEvent<MapGameData> OnLevelUnload = new OnyxEvent<MapGameData>();

		private MapGameData m_nextMap = null;

		public MapGameData CurrentMap { get; private set; }

		/// <summary>
		/// A level switch begins: the current level keeps its objects' state, to get it back when it
		/// is entered again, and is told it unloads.
		/// </summary>
		public void HandleBeginLevelSwitch(MapGameData nextMap)
		{
			m_nextMap = nextMap;
			IsLoading = true;
			RootObjectContainer root = RootObjectContainer.GetRootObjectContainer(RootObjectContainer.ContainerType.LocalScene);
			if (CurrentMap != null && root != null)
			{
				SaveLoadManager.SavePersistenceData(CurrentMap.SceneName, root);
			}
			OnLevelUnload.Trigger(nextMap);
		}

		/// <summary>
		/// The scene of the level being switched to (or, with no switch, the starting level) becomes
		/// the active one.
		/// </summary>
		public void SetActiveScene(string sceneName)
		{
			if (m_nextMap != null && m_nextMap.SceneName == sceneName)
			{
				CurrentMap = m_nextMap;
			}
			else if (m_nextMap == null)
			{
				CurrentMap = WorldMap.GetMapData(sceneName);
			}
			UnityEngine.SceneManagement.Scene scene = UnityEngine.SceneManagement.SceneManager.GetSceneByName(sceneName);
			if (scene.IsValid())
			{
				UnityEngine.SceneManagement.SceneManager.SetActiveScene(scene);
			}
		}

		/// <summary>
		/// The switched-to level is active: loading ends, time (stopped by the switch) runs again,
		/// and the level loaded and scene entered events are raised with its scene name.
		/// </summary>
		public void FinalizeLevelLoad()
		{
			string sceneName = (CurrentMap != null) ? CurrentMap.SceneName : UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;
			m_nextMap = null;
			IsLoading = false;
			UnityEngine.Time.timeScale = 1f;
			LoadedGame = false;
			IsFirstSceneLoad = false;
			IsInGameSession = true;
			OnLevelLoaded.Trigger(sceneName);
			OnSceneEntered.Trigger(sceneName);
		}
	}
}
