// Stand-in for the Unity engine: scenes (named empty scenes: no scene files are read) and AsyncOperation.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	// Done when handed out, except a scene load, which finishes at the start of the next frame.
	public class AsyncOperation : YieldInstruction
	{
		/// <summary>
		/// Scene records live in static lists behind Scene handles; LoadScene only queues a record,
		/// and ProcessPendingLoads later marks it loaded, raises sceneLoaded and then completes the
		/// operations handed out by LoadSceneAsync.
		/// </summary>
		private Action<AsyncOperation> m_completed;

		public bool isDone { get; private set; } = true;

		internal void Begin()
		{
			isDone = false;
		}

		internal void Complete()
		{
			isDone = true;
			Action<AsyncOperation> completed = m_completed;
			m_completed = null;
			completed?.Invoke(this);
		}

		public float progress
		{
			// Only 0 or 1, while Unity reports the progress in between.
			get { return isDone ? 1f : 0f; }
		}

		/// <summary>
		/// Stored but never read, so loads finish even when it is false, while Unity holds such a
		/// load at progress 0.9.
		/// </summary>
		public bool allowSceneActivation { get; set; } = true;
	}
}

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode
	{
		Single,
		Additive
	}

	public struct Scene : IEquatable<Scene>
	{
		private readonly int m_Handle;

		internal Scene(int handle)
		{
			m_Handle = handle;
		}

		public int handle
		{
			get { return m_Handle; }
		}

		private SceneManager.SceneRecord Record
		{
			get { return SceneManager.Find(m_Handle); }
		}

		public string name
		{
			get { return Record?.Name; }
		}

		public string path
		{
			// Built from the name under a fixed folder, while Unity gives the scene asset's real
			// path.
			get { return Record != null ? "Assets/Scenes/" + Record.Name + ".unity" : null; }
		}

		public int buildIndex
		{
			get { return Record != null ? Record.BuildIndex : -1; }
		}

		public bool isLoaded
		{
			get { return Record != null && Record.Loaded; }
		}

		public bool IsValid()
		{
			return Record != null;
		}

		public static bool operator ==(Scene a, Scene b) { return a.m_Handle == b.m_Handle; }
		public static bool operator !=(Scene a, Scene b) { return a.m_Handle != b.m_Handle; }
		public bool Equals(Scene other) { return m_Handle == other.m_Handle; }
		public override bool Equals(object other) { return other is Scene s && Equals(s); }
		public override int GetHashCode() { return m_Handle; }
	}

	public static class SceneManager
	{
		internal sealed class SceneRecord
		{
			public int Handle;
			public string Name;
			public int BuildIndex;
			public bool Loaded;
		}

		private const int DontDestroyOnLoadHandle = -1;
		private static readonly List<SceneRecord> s_scenes = new List<SceneRecord>();
		private static readonly Dictionary<string, int> s_buildIndices = new Dictionary<string, int>();
		private static readonly SceneRecord s_dontDestroyOnLoad = new SceneRecord { Handle = DontDestroyOnLoadHandle, Name = "DontDestroyOnLoad", BuildIndex = -1, Loaded = true };
		private static int s_nextHandle = 1;
		private static SceneRecord s_active;
		private static readonly List<KeyValuePair<SceneRecord, LoadSceneMode>> s_pending = new List<KeyValuePair<SceneRecord, LoadSceneMode>>();
		private static readonly List<AsyncOperation> s_pendingOperations = new List<AsyncOperation>();

		public static event Action<Scene, LoadSceneMode> sceneLoaded;
		public static event Action<Scene> sceneUnloaded;

		static SceneManager()
		{
			ResetScenes();
		}

		internal static void ResetScenes()
		{
			s_scenes.Clear();
			s_buildIndices.Clear();
			s_pending.Clear();
			s_pendingOperations.Clear();
			s_nextHandle = 1;
			s_active = CreateRecord("Main");
		}

		private static SceneRecord CreateRecord(string name, bool loaded = true)
		{
			if (!s_buildIndices.TryGetValue(name, out int buildIndex))
			{
				// Build indices follow the order in which names are first seen, starting at 0 for
				// Main, while Unity takes them from the build settings.
				buildIndex = s_buildIndices.Count;
				s_buildIndices[name] = buildIndex;
			}
			SceneRecord record = new SceneRecord { Handle = s_nextHandle++, Name = name, BuildIndex = buildIndex, Loaded = loaded };
			s_scenes.Add(record);
			return record;
		}

		internal static SceneRecord Find(int handle)
		{
			if (handle == DontDestroyOnLoadHandle)
			{
				return s_dontDestroyOnLoad;
			}
			return s_scenes.Find(s => s.Handle == handle);
		}

		internal static int ActiveSceneHandle
		{
			get { return s_active != null ? s_active.Handle : 0; }
		}

		internal static Scene SceneFromHandle(int handle)
		{
			return new Scene(handle);
		}

		public static int sceneCount
		{
			get { return s_scenes.Count; }
		}

		public static Scene GetActiveScene()
		{
			return new Scene(ActiveSceneHandle);
		}

		public static bool SetActiveScene(Scene scene)
		{
			SceneRecord record = s_scenes.Find(s => s.Handle == scene.handle);
			if (record == null)
			{
				return false;
			}
			s_active = record;
			return true;
		}

		public static Scene GetSceneByName(string name)
		{
			SceneRecord record = s_scenes.Find(s => s.Name == name);
			return new Scene(record != null ? record.Handle : 0);
		}

		// As the engine: the scene is listed at once and finishes loading at the start of the next frame.
		public static void LoadScene(string sceneName, LoadSceneMode mode)
		{
			s_pending.Add(new KeyValuePair<SceneRecord, LoadSceneMode>(CreateRecord(sceneName, false), mode));
		}

		// EngineHost.Step calls this at the start of each frame.
		internal static void ProcessPendingLoads()
		{
			if (s_pending.Count == 0)
			{
				return;
			}
			KeyValuePair<SceneRecord, LoadSceneMode>[] pending = s_pending.ToArray();
			AsyncOperation[] operations = s_pendingOperations.ToArray();
			s_pending.Clear();
			s_pendingOperations.Clear();
			foreach (KeyValuePair<SceneRecord, LoadSceneMode> load in pending)
			{
				SceneRecord loaded = load.Key;
				if (load.Value == LoadSceneMode.Single)
				{
					foreach (SceneRecord record in s_scenes.ToArray())
					{
						if (record != loaded && record.Loaded)
						{
							Unload(record);
						}
					}
					EngineHost.DestroySceneObjects();
					s_active = loaded;
					Time.MarkLevelLoaded();
				}
				loaded.Loaded = true;
				sceneLoaded?.Invoke(new Scene(loaded.Handle), load.Value);
			}
			foreach (AsyncOperation operation in operations)
			{
				operation.Complete();
			}
		}

		public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
		{
			LoadScene(sceneName, mode);
			AsyncOperation operation = new AsyncOperation();
			operation.Begin();
			s_pendingOperations.Add(operation);
			return operation;
		}

		private static void Unload(SceneRecord record)
		{
			foreach (GameObject go in EngineHost.LiveGameObjects())
			{
				if (go.transform.parent == null && go.scene.handle == record.Handle)
				{
					Object.DestroyImmediate(go);
				}
			}
			record.Loaded = false;
			s_scenes.Remove(record);
			if (s_active == record)
			{
				s_active = s_scenes.Count > 0 ? s_scenes[0] : null;
			}
			sceneUnloaded?.Invoke(new Scene(record.Handle));
		}

		// The engine will not unload the last loaded scene.
		private static bool TryUnload(SceneRecord record)
		{
			if (record == null || s_scenes.Count <= 1)
			{
				return false;
			}
			Unload(record);
			return true;
		}

		[Obsolete]
		public static bool UnloadScene(Scene scene)
		{
			return TryUnload(s_scenes.Find(s => s.Handle == scene.handle));
		}

		[Obsolete]
		public static bool UnloadScene(string sceneName)
		{
			return TryUnload(s_scenes.Find(s => s.Name == sceneName));
		}

		[Obsolete]
		public static bool UnloadScene(int sceneBuildIndex)
		{
			return TryUnload(s_scenes.Find(s => s.BuildIndex == sceneBuildIndex));
		}

		public static AsyncOperation UnloadSceneAsync(Scene scene)
		{
			// The scene is gone before this returns and the operation is already done, while Unity
			// unloads over later frames.
			return TryUnload(s_scenes.Find(s => s.Handle == scene.handle)) ? new AsyncOperation() : null;
		}

		public static AsyncOperation UnloadSceneAsync(string sceneName)
		{
			return TryUnload(s_scenes.Find(s => s.Name == sceneName)) ? new AsyncOperation() : null;
		}
	}
}
