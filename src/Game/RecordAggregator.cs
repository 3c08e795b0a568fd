/*
 * Formats a party member's PartyMemberStats into character-sheet text: GetPersonalStatLine pairs a
 * label from s_labels with the value GetPersonalStatValue formats in the current culture.
 */
using System.Globalization;

namespace Game
{
	/// <summary>
	/// Writes a party member's records as lines of the character sheet.
	/// </summary>
	public static class RecordAggregator
	{
		public enum PersonalStat
		{
			EnemiesDefeated,
			MostPowerfulEnemyDefeated,
			TotalDamageDealt,
			HighestDamageDealt,
			Hits,
			CriticalHits,
			Misses,
			TotalDamageTaken,
			TimesKnockedOut,
			Accuracy,
		}

		/// <summary>
		/// Indexed by the PersonalStat value, so its order must match the enum entry for entry;
		/// Accuracy is shown as Hit Rate.
		/// </summary>
		private static readonly string[] s_labels =
		{
			"Enemies Defeated",
			"Most Powerful Enemy Defeated",
			"Total Damage Dealt",
			"Highest Damage Dealt",
			"Hits",
			"Critical Hits",
			"Misses",
			"Total Damage Taken",
			"Times Knocked Out",
			"Hit Rate",
		};

		/// <summary>
		/// "Label: value" for the stat; a character without records has none of anything.
		/// </summary>
		public static string GetPersonalStatLine(PersonalStat stat, PartyMemberStats stats)
		{
			return s_labels[(int)stat] + ": " + GetPersonalStatValue(stat, stats);
		}

		public static string GetPersonalStatValue(PersonalStat stat, PartyMemberStats stats)
		{
			CultureInfo culture = CultureInfo.CurrentCulture;
			if (stats == null)
			{
				// With no stats, the most powerful enemy reads "-" and every other stat, Accuracy
				// included, reads "0".
				return stat == PersonalStat.MostPowerfulEnemyDefeated ? "-" : "0";
			}
			switch (stat)
			{
				case PersonalStat.EnemiesDefeated:
					return stats.EnemiesDefeated.ToString(culture);
				case PersonalStat.MostPowerfulEnemyDefeated:
					return string.IsNullOrEmpty(stats.MostPowerfulEnemyName) ? "-" : stats.MostPowerfulEnemyName + " (" + stats.MostPowerfulEnemyLevel.ToString(culture) + ")";
				case PersonalStat.TotalDamageDealt:
					// The "#0" format prints a whole number with at least one digit, rounding away
					// any fraction.
					return stats.TotalDamageDealt.ToString("#0", culture);
				case PersonalStat.HighestDamageDealt:
					return stats.HighestDamageDealt.ToString("#0", culture);
				case PersonalStat.Hits:
					return stats.Hits.ToString(culture);
				case PersonalStat.CriticalHits:
					return stats.CriticalHits.ToString(culture);
				case PersonalStat.Misses:
					return stats.Misses.ToString(culture);
				case PersonalStat.TotalDamageTaken:
					return stats.TotalDamageTaken.ToString("#0", culture);
				case PersonalStat.TimesKnockedOut:
					return stats.TimesKnockedOut.ToString(culture);
				case PersonalStat.Accuracy:
					// Hit rate is hits over hits plus misses, shown as a whole percentage in the
					// culture's pattern: 3 hits and 1 miss give 0.75, shown as 75%. With no
					// attacks it reads "-" rather than dividing by zero.
					int attacks = stats.Hits + stats.Misses;
					return attacks > 0 ? ((float)stats.Hits / attacks).ToString("P0", culture) : "-";
				default:
					return string.Empty;
			}
		}
	}
}
