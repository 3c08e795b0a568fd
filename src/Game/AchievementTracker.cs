using System.Collections.Generic;
using Game.GameData;
using Onyx;

namespace Game
{
	/// <summary>
	/// Counts the achievement stats of the current play-through. Every value reached is passed on
	/// to the GlobalAchievementTracker, which keeps the best over all play-throughs.
	/// </summary>
	public class AchievementTracker : SingletonBehavior<AchievementTracker>
	{
		private readonly Dictionary<TrackedAchievementStat, int> m_stats = new Dictionary<TrackedAchievementStat, int>();

		private readonly Dictionary<TrackedAchievementStat, HashSet<string>> m_uniqueEntries = new Dictionary<TrackedAchievementStat, HashSet<string>>();

		public int GetTrackedStat(TrackedAchievementStat stat)
		{
			int value;
			return m_stats.TryGetValue(stat, out value) ? value : 0;
		}

		public void IncrementTrackedStat(TrackedAchievementStat stat)
		{
			ForceSetTrackedStat(stat, GetTrackedStat(stat) + 1);
		}

		public void ForceSetTrackedStat(TrackedAchievementStat stat, int value)
		{
			m_stats[stat] = value;
			GlobalAchievementTracker.SetTrackedAchievementStatIfLarger(stat, value);
		}

		public void ForceSetTrackedStatIfLarger(TrackedAchievementStat stat, int value)
		{
			if (value > GetTrackedStat(stat))
			{
				ForceSetTrackedStat(stat, value);
			}
		}

		/// <summary>
		/// Counts the entry once: the stat goes up only the first time the entry is tracked.
		/// </summary>
		public void TrackAndIncrementIfUnique(TrackedAchievementStat stat, string entry)
		{
			HashSet<string> entries;
			if (!m_uniqueEntries.TryGetValue(stat, out entries))
			{
				entries = new HashSet<string>();
				m_uniqueEntries[stat] = entries;
			}
			if (entries.Add(entry))
			{
				IncrementTrackedStat(stat);
			}
		}
	}
}
