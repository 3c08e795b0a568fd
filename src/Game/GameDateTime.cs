namespace Game
{
	/// <summary>
	/// A moment of game time, counted in game seconds since the start of the calendar. Day, month,
	/// year and hour are read through the calendar of the world time (seconds a minute, minutes an
	/// hour, hours a day, days a month, months a year). Months are zero based, days one based.
	/// </summary>
	public class GameDateTime
	{
		public GameDateTime()
		{
		}

		public GameDateTime(int totalSeconds)
		{
			TotalSeconds = totalSeconds;
		}

		public GameDateTime(GameDateTime other)
		{
			TotalSeconds = other.TotalSeconds;
		}

		public int TotalSeconds { get; set; }

		private static int SecondsPerHour
		{
			get { return WorldTime.CurrentSecondsPerMinute * WorldTime.CurrentMinutesPerHour; }
		}

		private static int SecondsPerDay
		{
			get { return SecondsPerHour * WorldTime.CurrentHoursPerDay; }
		}

		private int TotalDays
		{
			get { return TotalSeconds / SecondsPerDay; }
		}

		/// <summary>
		/// Seconds since the start of the current day.
		/// </summary>
		public int TotalDaySeconds
		{
			get { return TotalSeconds % SecondsPerDay; }
		}

		public int Second
		{
			get { return TotalDaySeconds % WorldTime.CurrentSecondsPerMinute; }
		}

		public int Minute
		{
			get { return (TotalDaySeconds / WorldTime.CurrentSecondsPerMinute) % WorldTime.CurrentMinutesPerHour; }
		}

		/// <summary>
		/// The hour of the day counted from 0.
		/// </summary>
		public int Hour
		{
			get { return TotalDaySeconds / SecondsPerHour; }
		}

		/// <summary>
		/// The hour of the day counted from 1.
		/// </summary>
		public int HourOneIndexed
		{
			get { return Hour + 1; }
		}

		/// <summary>
		/// The day of the month counted from 1.
		/// </summary>
		public int Day
		{
			get { return (TotalDays % WorldTime.CurrentDaysPerMonth) + 1; }
		}

		/// <summary>
		/// The month of the year counted from 0.
		/// </summary>
		public int InternalMonth
		{
			get { return (TotalDays / WorldTime.CurrentDaysPerMonth) % WorldTime.CurrentMonthsPerYear; }
		}

		public int Year
		{
			get { return WorldTime.CurrentStartingYear + TotalDays / (WorldTime.CurrentDaysPerMonth * WorldTime.CurrentMonthsPerYear); }
		}

		/// <summary>
		/// The time of day in hours, with the minutes and seconds as the fraction.
		/// </summary>
		public float GetTimeAsHours()
		{
			return TotalDaySeconds / (float)SecondsPerHour;
		}

		/// <summary>
		/// Formats the time of day with the pattern: {0} hour, {1} minute, {2} second.
		/// </summary>
		public string Format(string format)
		{
			return string.Format(format, Hour, Minute, Second);
		}

		public string GetTime()
		{
			return string.Format("{0}:{1:00}:{2:00}", Hour, Minute, Second);
		}

		public string GetTimeHHMM()
		{
			return string.Format("{0:00}:{1:00}", Hour, Minute);
		}

		public string GetDate()
		{
			return string.Format("{0}/{1}/{2}", Day, InternalMonth + 1, Year);
		}

		public override string ToString()
		{
			return GetDate() + " " + GetTime();
		}

		public override bool Equals(object obj)
		{
			GameDateTime other = obj as GameDateTime;
			return other != null && other.TotalSeconds == TotalSeconds;
		}

		public override int GetHashCode()
		{
			return TotalSeconds;
		}

		public static GameDateTime operator +(GameDateTime time, GameTimeInterval interval)
		{
			return new GameDateTime(time.TotalSeconds + interval.TotalSeconds);
		}

		public static GameTimeInterval operator -(GameDateTime a, GameDateTime b)
		{
			return new GameTimeInterval(a.TotalSeconds - b.TotalSeconds);
		}

		public static bool operator >=(GameDateTime a, GameDateTime b)
		{
			return a.TotalSeconds >= b.TotalSeconds;
		}

		public static bool operator <=(GameDateTime a, GameDateTime b)
		{
			return a.TotalSeconds <= b.TotalSeconds;
		}

		public static bool operator >(GameDateTime a, GameDateTime b)
		{
			return a.TotalSeconds > b.TotalSeconds;
		}

		public static bool operator <(GameDateTime a, GameDateTime b)
		{
			return a.TotalSeconds < b.TotalSeconds;
		}
	}
}
