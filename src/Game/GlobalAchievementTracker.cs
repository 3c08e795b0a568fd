using System;
using System.Collections.Generic;
using System.IO;
using Game.GameData;
using Newtonsoft.Json;
using Onyx;
using UnityEngine;

namespace Game
{
	/// <summary>
	/// What the player has reached over all play-throughs: the highest value of each tracked
	/// achievement stat and the challenges unlocked. It is kept in a file under the writable data
	/// path, read on first use and written on each change.
	/// </summary>
	public static class GlobalAchievementTracker
	{
		private class SaveData
		{
			public Dictionary<string, int> Stats = new Dictionary<string, int>();
			public List<Guid> UnlockedChallenges = new List<Guid>();
		}

		private static SaveData s_data;

		public static string FilePath
		{
			get { return FileUtility.CombinePath(Application.persistentDataPath, "GlobalAchievements.json"); }
		}

		private static SaveData Data
		{
			get
			{
				if (s_data == null)
				{
					Load();
				}
				return s_data;
			}
		}

		/// <summary>
		/// Reads the file; with no file, nothing has been reached yet.
		/// </summary>
		public static void Load()
		{
			s_data = null;
			try
			{
				if (File.Exists(FilePath))
				{
					s_data = JsonConvert.DeserializeObject<SaveData>(File.ReadAllText(FilePath));
				}
			}
			catch (Exception e)
			{
				Debug.LogException(e);
			}
			if (s_data == null)
			{
				s_data = new SaveData();
			}
		}

		public static void Save()
		{
			try
			{
				string directory = Path.GetDirectoryName(FilePath);
				if (!string.IsNullOrEmpty(directory))
				{
					Directory.CreateDirectory(directory);
				}
				File.WriteAllText(FilePath, JsonConvert.SerializeObject(Data, Formatting.Indented));
			}
			catch (Exception e)
			{
				Debug.LogException(e);
			}
		}

		public static int GetTrackedAchievementStat(TrackedAchievementStat stat)
		{
			int value;
			return Data.Stats.TryGetValue(stat.ToString(), out value) ? value : 0;
		}

		/// <summary>
		/// Keeps the value when it is higher than the one reached before.
		/// </summary>
		public static void SetTrackedAchievementStatIfLarger(TrackedAchievementStat stat, int value)
		{
			if (value > GetTrackedAchievementStat(stat))
			{
				Data.Stats[stat.ToString()] = value;
				Save();
			}
		}

		public static bool IsChallengeUnlocked(ChallengeGameData challenge)
		{
			return challenge != null && Data.UnlockedChallenges.Contains(challenge.ID);
		}
	}
}
