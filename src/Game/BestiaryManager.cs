using System.Collections.Generic;
using Game.GameData;
using Onyx;

namespace Game
{
	/// <summary>
	/// The party's bestiary: how many creatures of each entry the party has killed, and so which
	/// entries and which of their stats the player can see. An entry shows once one of its
	/// creatures is killed; its name, picture and level show then, its health, accuracy, defenses
	/// and armor at half of KillsToMaster kills, and everything at KillsToMaster kills.
	/// </summary>
	public class BestiaryManager : SingletonBehavior<BestiaryManager>
	{
		private static List<BestiaryEntryGameData> s_allEntries;

		private readonly Dictionary<BestiaryEntryGameData, int> m_killCounts = new Dictionary<BestiaryEntryGameData, int>();

		/// <summary>
		/// Every bestiary entry in the game data.
		/// </summary>
		public static List<BestiaryEntryGameData> GetAllEntries()
		{
			if (s_allEntries == null)
			{
				s_allEntries = new List<BestiaryEntryGameData>();
				ResourceManager.GetGameDataObjects(s_allEntries);
			}
			return s_allEntries;
		}

		public void RecordKill(BestiaryEntryGameData entry)
		{
			if (!DataObject.IsNullOrEmpty(entry))
			{
				m_killCounts[entry] = GetOwnKillCount(entry) + 1;
			}
		}

		private int GetOwnKillCount(BestiaryEntryGameData entry)
		{
			int count;
			return m_killCounts.TryGetValue(entry, out count) ? count : 0;
		}

		/// <summary>
		/// The kills of the entry and of the entries under it.
		/// </summary>
		public int GetKillCount(BestiaryEntryGameData entry)
		{
			if (DataObject.IsNullOrEmpty(entry))
			{
				return 0;
			}
			int count = GetOwnKillCount(entry);
			foreach (BestiaryEntryGameData child in GetChildren(entry))
			{
				count += GetKillCount(child);
			}
			return count;
		}

		public IEnumerable<BestiaryEntryGameData> GetChildren(BestiaryEntryGameData entry)
		{
			List<BestiaryEntryGameData> all = GetAllEntries();
			for (int i = 0; i < all.Count; i++)
			{
				if (all[i] != entry && all[i].ParentObject == entry)
				{
					yield return all[i];
				}
			}
		}

		public bool GetEntryVisible(BestiaryEntryGameData entry)
		{
			return GetOwnKillCount(entry) > 0;
		}

		public bool CanSeeStat(BestiaryEntryGameData entry, IndexableStat stat)
		{
			if (DataObject.IsNullOrEmpty(entry))
			{
				return false;
			}
			int kills = GetKillCount(entry);
			if (kills <= 0)
			{
				return false;
			}
			switch (stat)
			{
				case IndexableStat.None:
				case IndexableStat.Name:
				case IndexableStat.Description:
				case IndexableStat.Picture:
				case IndexableStat.Level:
				case IndexableStat.Race:
				case IndexableStat.Kills:
					return true;
				case IndexableStat.Health:
				case IndexableStat.Accuracy:
				case IndexableStat.Deflection:
				case IndexableStat.Fortitude:
				case IndexableStat.Reflexes:
				case IndexableStat.Will:
				case IndexableStat.ArmorRating:
					return kills * 2 >= entry.KillsToMaster;
				default:
					return kills >= entry.KillsToMaster;
			}
		}
	}
}
