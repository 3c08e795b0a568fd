using System;
using System.Collections.Generic;
using System.IO;
using Game.GameData;
using UnityEngine;

namespace Game.UI
{
	/// <summary>
	/// The window that changes a character's look. It keeps the list of player portraits, shared
	/// with character creation: the small portrait pictures ("*_sm.png") in the Portraits folder of
	/// the streaming assets, by path relative to that folder's parent, in name order.
	/// </summary>
	public class UICharacterCustomizeManager : UISingletonHudWindow<UICharacterCustomizeManager>
	{
		public const string PortraitFolder = "Portraits";

		private static List<string> s_portraitOptions = new List<string>();
		private static bool s_portraitsCached;

		public static bool NeedsPortraitCaching
		{
			get { return !s_portraitsCached; }
		}

		public static List<string> PortraitOptions
		{
			get { return s_portraitOptions; }
		}

		/// <summary>
		/// Reads the portrait list from the Portraits folder.
		/// </summary>
		public static void LoadPortraitCache()
		{
			s_portraitOptions.Clear();
			string folder = Path.Combine(Application.streamingAssetsPath, PortraitFolder);
			if (Directory.Exists(folder))
			{
				string[] files = Directory.GetFiles(folder, "*_sm.png", SearchOption.AllDirectories);
				Array.Sort(files, StringComparer.OrdinalIgnoreCase);
				for (int i = 0; i < files.Length; i++)
				{
					s_portraitOptions.Add(PortraitFolder + "/" + files[i].Substring(folder.Length + 1).Replace('\\', '/'));
				}
			}
			s_portraitsCached = true;
		}

		/// <summary>
		/// The first portrait whose file name names the race and the gender (e.g.
		/// "human_female_01_sm.png"), or 0.
		/// </summary>
		public static int GetPortraitIndexFor(Gender gender, Race race)
		{
			if (NeedsPortraitCaching)
			{
				LoadPortraitCache();
			}
			string raceName = race.ToString().ToLowerInvariant();
			string genderName = "_" + gender.ToString().ToLowerInvariant() + "_";
			for (int i = 0; i < s_portraitOptions.Count; i++)
			{
				string fileName = Path.GetFileName(s_portraitOptions[i]).ToLowerInvariant();
				if (fileName.StartsWith(raceName) && fileName.Contains(genderName))
				{
					return i;
				}
			}
			return 0;
		}
	}
}
