using Onyx;
using UnityEngine;

namespace Game
{
	/// <summary>
	/// The folders of the save system, all under the writable data path: the saved games, the
	/// game being played (its files are gathered there before they are written as a save), the
	/// saves of the previous game that can be imported, and a scratch folder.
	/// </summary>
	public static class SaveLoadUtils
	{
		public static string SaveGamePath
		{
			get { return FileUtility.CombinePath(Application.persistentDataPath, "SavedGames"); }
		}

		public static string WorkingSaveGamePath
		{
			get { return FileUtility.CombinePath(Application.persistentDataPath, "CurrentGame"); }
		}

		public static string[] LegacySaveGamePaths
		{
			get { return new string[] { FileUtility.CombinePath(Application.persistentDataPath, "LegacySavedGames") }; }
		}

		public static string TemporaryCachePath
		{
			get { return Application.temporaryCachePath; }
		}
	}
}
