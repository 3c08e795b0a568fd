using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Xml.Serialization;
using UnityEngine;

namespace Game
{
	/// <summary>
	/// The header of a save of the earlier game: the saveinfo.xml that each .savegame archive holds,
	/// with its screenshot. Load reads it from a folder the archive's header files were extracted to.
	/// The saves found on disk are kept in CachedSaveGameInfo, which a background scan fills; readers
	/// wait for the scan to finish through WaitUntilSafeToSaveLoad.
	/// </summary>
	[Serializable]
	[XmlRoot("SaveGameInfo")]
	public class SaveGameInfo
	{
		/// <summary>
		/// Which of the archive's screenshots is loaded with the header.
		/// </summary>
		public enum SizeStyle
		{
			Thumbnail,
			Full,
		}

		public const string InfoFileName = "saveinfo.xml";
		public const string ScreenshotFileName = "screenshot.png";
		public const string ThumbnailFileName = "screenshot_thumb.png";

		public string PlayerName;
		public string MapName;
		public string SceneTitle;
		public int Chapter;
		public int PlaytimeSeconds;
		public DateTime RealTimestamp;
		public bool GameComplete;
		public bool TrialOfIron;
		public Guid SessionID;

		[XmlIgnore]
		public string FileName;
		[XmlIgnore]
		public string FullPath;
		[XmlIgnore]
		public Texture2D Screenshot;

		private static List<SaveGameInfo> s_cachedSaveGameInfo = new List<SaveGameInfo>();
		private static ManualResetEvent s_safeToSaveLoad = new ManualResetEvent(true);

		/// <summary>
		/// The game-complete saves found by the last scan.
		/// </summary>
		public static List<SaveGameInfo> CachedSaveGameInfo
		{
			get { return s_cachedSaveGameInfo; }
		}

		/// <summary>
		/// Blocks until no scan is filling the cache.
		/// </summary>
		public static void WaitUntilSafeToSaveLoad()
		{
			s_safeToSaveLoad.WaitOne();
		}

		/// <summary>
		/// Reads saveinfo.xml from the folder, and the screenshot of the given size if it is there.
		/// Returns null when the folder holds no header.
		/// </summary>
		public static SaveGameInfo Load(string folder, SizeStyle sizeStyle)
		{
			string infoPath = Path.Combine(folder, InfoFileName);
			if (!File.Exists(infoPath))
			{
				return null;
			}

			SaveGameInfo info;
			XmlSerializer serializer = new XmlSerializer(typeof(SaveGameInfo));
			using (FileStream stream = File.OpenRead(infoPath))
			{
				info = serializer.Deserialize(stream) as SaveGameInfo;
			}
			if (info == null)
			{
				return null;
			}

			string imagePath = Path.Combine(folder, sizeStyle == SizeStyle.Thumbnail ? ThumbnailFileName : ScreenshotFileName);
			if (File.Exists(imagePath))
			{
				info.Screenshot = new Texture2D(2, 2);
				info.Screenshot.LoadImage(File.ReadAllBytes(imagePath));
			}
			return info;
		}
	}
}
