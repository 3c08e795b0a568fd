/*
 * Holds a game-time span in whole seconds, adds two spans, and prints one as hours and minutes.
 */
namespace Game
{
	/// <summary>
	/// A span of game time, counted in whole game seconds.
	/// </summary>
	public class GameTimeInterval
	{
		public GameTimeInterval()
		{
		}

		public GameTimeInterval(int totalSeconds)
		{
			TotalSeconds = totalSeconds;
		}

		public int TotalSeconds { get; set; }

		public static GameTimeInterval operator +(GameTimeInterval a, GameTimeInterval b)
		{
			return new GameTimeInterval(a.TotalSeconds + b.TotalSeconds);
		}

		public override string ToString()
		{
			// Uses the current world time rates, so with 60 and 60, 3725 seconds gives 1 hour and
			// 2 minutes, printed "1:02", with the seconds dropped.
			int secondsPerHour = WorldTime.CurrentSecondsPerMinute * WorldTime.CurrentMinutesPerHour;
			int hours = TotalSeconds / secondsPerHour;
			int minutes = (TotalSeconds % secondsPerHour) / WorldTime.CurrentSecondsPerMinute;
			return string.Format("{0}:{1:00}", hours, minutes);
		}
	}
}
