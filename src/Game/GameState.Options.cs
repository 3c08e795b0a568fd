using Game.GameData;
using UnityEngine;

namespace Game
{
	public partial class GameState
	{
		/// <summary>
		/// The player's game options (difficulty, auto-pause and the rest).
		/// </summary>
		public static GameMode Option = new GameMode();

		public GameDifficulty Difficulty
		{
			get { return Option.Difficulty; }
			set { Option.Difficulty = value; }
		}

		public bool IsDifficultyStoryTime
		{
			get { return Difficulty == GameDifficulty.StoryTime; }
		}

		public bool IsDifficultyPotd
		{
			get { return Difficulty == GameDifficulty.PathOfTheDamned; }
		}

		/// <summary>
		/// Pauses the game if the player's options ask for a pause on this event.
		/// </summary>
		public static void AutoPause(AutoPauseOptions.PauseEvent pauseEvent, GameObject target, GameObject triggerer = null, object context = null)
		{
			if (Option != null && Option.AutoPause.IsEventSet(pauseEvent))
			{
				Paused = true;
			}
		}
	}
}
