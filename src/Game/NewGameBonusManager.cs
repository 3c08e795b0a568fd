using System.Collections.Generic;
using Game.GameData;
using Onyx;

namespace Game
{
	/// <summary>
	/// The new-game bonuses picked for the next new game. Finished achievements unlock bonus
	/// points; each picked bonus group spends the sum of its bonuses' costs.
	/// </summary>
	public class NewGameBonusManager : SingletonBehavior<NewGameBonusManager>
	{
		private readonly List<NewGameBonusGroupGameData> m_selectedBonuses = new List<NewGameBonusGroupGameData>();

		private static readonly List<AchievementGameData> s_achievementBuffer = new List<AchievementGameData>();

		public IList<NewGameBonusGroupGameData> SelectedBonuses
		{
			get { return m_selectedBonuses; }
		}

		public static int GetCost(NewGameBonusGroupGameData bonus)
		{
			int cost = 0;
			if (bonus != null && bonus.Bonuses != null)
			{
				for (int i = 0; i < bonus.Bonuses.Length; i++)
				{
					cost += bonus.Bonuses[i].Cost;
				}
			}
			return cost;
		}

		/// <summary>
		/// The points of every unlocked achievement together.
		/// </summary>
		public int GetTotalNewGameBonusPointsUnlocked()
		{
			s_achievementBuffer.Clear();
			ResourceManager.GetGameDataObjects(s_achievementBuffer);
			int points = 0;
			for (int i = 0; i < s_achievementBuffer.Count; i++)
			{
				if (GlobalAchievementTracker.IsChallengeUnlocked(s_achievementBuffer[i]))
				{
					points += s_achievementBuffer[i].NewGameBonusPoints;
				}
			}
			return points;
		}

		public int GetTotalPointsSpent()
		{
			int spent = 0;
			for (int i = 0; i < m_selectedBonuses.Count; i++)
			{
				spent += GetCost(m_selectedBonuses[i]);
			}
			return spent;
		}

		public bool IsBonusSelected(NewGameBonusGroupGameData bonus)
		{
			return m_selectedBonuses.Contains(bonus);
		}

		/// <summary>
		/// Picks the bonus group when it is not picked yet and the points left cover it. Returns
		/// whether it is picked afterwards.
		/// </summary>
		public bool AddBonus(NewGameBonusGroupGameData bonus)
		{
			if (DataObject.IsNullOrEmpty(bonus))
			{
				return false;
			}
			if (!m_selectedBonuses.Contains(bonus))
			{
				if (GetTotalNewGameBonusPointsUnlocked() - GetTotalPointsSpent() < GetCost(bonus))
				{
					return false;
				}
				m_selectedBonuses.Add(bonus);
			}
			return true;
		}

		public void RemoveBonus(NewGameBonusGroupGameData bonus)
		{
			m_selectedBonuses.Remove(bonus);
		}
	}
}
