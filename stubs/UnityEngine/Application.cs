// Stand-in for the Unity engine: Application (play state and the data/persistent folders), SystemInfo, PlayerPrefs.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	/// <summary>
	/// Answers as a player build with no graphics device: isEditor is fixed false, the folders come
	/// from environment variables or a folder search, and version can be set and starts at a fixed
	/// value, unlike Unity, which reads it from the player settings.
	/// </summary>
	public static class Application
	{
		private static string s_dataPath;
		private static string s_persistentDataPath;

		public static bool isPlaying { get; internal set; }

		public static bool isEditor
		{
			get { return false; }
		}

		public static string version { get; set; } = "1.0";

		// The repo's data/ folder: GAME_DATA_PATH, or the first folder up from the program that holds data/.
		public static string dataPath
		{
			get
			{
				if (s_dataPath == null)
				{
					string env = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
					if (!string.IsNullOrEmpty(env))
					{
						s_dataPath = Path.GetFullPath(env);
					}
					else
					{
						for (DirectoryInfo dir = new DirectoryInfo(AppContext.BaseDirectory); dir != null; dir = dir.Parent)
						{
							if (Directory.Exists(Path.Combine(dir.FullName, "data")))
							{
								s_dataPath = Path.Combine(dir.FullName, "data");
								break;
							}
						}
						if (s_dataPath == null)
						{
							s_dataPath = Path.Combine(Directory.GetCurrentDirectory(), "data");
						}
					}
					s_dataPath = s_dataPath.Replace('\\', '/');
				}
				return s_dataPath;
			}
		}

		public static string streamingAssetsPath
		{
			get { return dataPath + "/StreamingAssets"; }
		}

		// A writable folder: GAME_PERSISTENT_PATH, or one under the system temp folder.
		public static string persistentDataPath
		{
			get
			{
				if (s_persistentDataPath == null)
				{
					string env = Environment.GetEnvironmentVariable("GAME_PERSISTENT_PATH");
					s_persistentDataPath = !string.IsNullOrEmpty(env) ? Path.GetFullPath(env) : Path.Combine(Path.GetTempPath(), "game-persistent");
					Directory.CreateDirectory(s_persistentDataPath);
					s_persistentDataPath = s_persistentDataPath.Replace('\\', '/');
				}
				return s_persistentDataPath;
			}
		}

		public static string temporaryCachePath
		{
			get { return Path.GetTempPath().Replace('\\', '/'); }
		}

		// No browser here: the address is only logged.
		public static void OpenURL(string url)
		{
			Debug.Log("OpenURL: " + url);
		}
	}

	public static class SystemInfo
	{
		public static string operatingSystem
		{
			get { return Environment.OSVersion.ToString(); }
		}

		public static string processorType
		{
			get { return Environment.GetEnvironmentVariable("PROCESSOR_IDENTIFIER") ?? "unknown"; }
		}

		public static int processorCount
		{
			get { return Environment.ProcessorCount; }
		}

		public static int systemMemorySize
		{
			get { return (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024)); }
		}

		/// <summary>
		/// Fixed values where Unity reports the real graphics device: name and version "none",
		/// memory 0.
		/// </summary>
		public static string graphicsDeviceName
		{
			get { return "none"; }
		}

		public static string graphicsDeviceVersion
		{
			get { return "none"; }
		}

		public static int graphicsMemorySize
		{
			get { return 0; }
		}
	}

	// Kept in memory for the run.
	public static class PlayerPrefs
	{
		private static readonly Dictionary<string, object> s_values = new Dictionary<string, object>();

		public static int GetInt(string key, int defaultValue = 0)
		{
			return s_values.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
		}

		public static void SetInt(string key, int value)
		{
			s_values[key] = value;
		}

		public static float GetFloat(string key, float defaultValue = 0f)
		{
			return s_values.TryGetValue(key, out object v) && v is float f ? f : defaultValue;
		}

		public static void SetFloat(string key, float value)
		{
			s_values[key] = value;
		}

		public static string GetString(string key, string defaultValue = "")
		{
			return s_values.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
		}

		public static void SetString(string key, string value)
		{
			s_values[key] = value;
		}

		public static bool HasKey(string key)
		{
			return s_values.ContainsKey(key);
		}

		public static void DeleteKey(string key)
		{
			s_values.Remove(key);
		}

		public static void Save()
		{
		}
	}
}
