using Game.GameData;

namespace Game
{
	public partial class GameState
	{
		/// <summary>
		/// Starts the switch to the level.
		/// </summary>
		public static void ChangeLevel(MapGameData mapData)
		{
			SceneLoadManager.Instance.AsyncLoadAndSwitchToScene(mapData, false);
		}
	}
}
