// Stand-in for the Unity engine: the player loop. The start (host/) and the tests drive the frames through this class.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public static class EngineHost
	{
		private sealed class InvokeEntry
		{
			public MonoBehaviour Target;
			public string Method;
			public float Time;
			public float RepeatRate;
		}

		private static readonly List<GameObject> s_objects = new List<GameObject>();
		private static readonly List<MonoBehaviour> s_behaviours = new List<MonoBehaviour>();
		private static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
		private static readonly List<InvokeEntry> s_invokes = new List<InvokeEntry>();
		private static readonly List<Object> s_destroyQueue = new List<Object>();
		private static readonly List<KeyValuePair<Object, float>> s_delayedDestroys = new List<KeyValuePair<Object, float>>();

		// Number of exceptions the scripts threw (and the engine logged) so far.
		public static int ExceptionCount { get; internal set; }

		private static bool s_initializersRan;

		// Sets the engine playing and, once per run, calls the static methods marked [RuntimeInitializeOnLoadMethod] as the engine does on load.
		public static void Play()
		{
			Application.isPlaying = true;
			if (s_initializersRan)
			{
				return;
			}
			s_initializersRan = true;
			List<MethodInfo> before = new List<MethodInfo>();
			List<MethodInfo> after = new List<MethodInfo>();
			// The engine loads every script assembly up front: load what the running program references.
			Queue<Assembly> toScan = new Queue<Assembly>(AppDomain.CurrentDomain.GetAssemblies());
			HashSet<string> seen = new HashSet<string>();
			List<Assembly> scripts = new List<Assembly>();
			while (toScan.Count > 0)
			{
				Assembly assembly = toScan.Dequeue();
				if (assembly.IsDynamic || !seen.Add(assembly.FullName) || IsFrameworkAssembly(assembly.GetName()))
				{
					continue;
				}
				scripts.Add(assembly);
				foreach (AssemblyName reference in assembly.GetReferencedAssemblies())
				{
					if (!seen.Contains(reference.FullName) && !IsFrameworkAssembly(reference))
					{
						try
						{
							toScan.Enqueue(Assembly.Load(reference));
						}
						catch (Exception)
						{
						}
					}
				}
			}
			foreach (Assembly assembly in scripts)
			{
				Type[] types;
				try
				{
					types = assembly.GetTypes();
				}
				catch (ReflectionTypeLoadException e)
				{
					types = e.Types;
				}
				foreach (Type type in types)
				{
					if (type == null)
					{
						continue;
					}
					try
					{
						foreach (MethodInfo method in type.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						{
							RuntimeInitializeOnLoadMethodAttribute attribute = method.GetCustomAttribute<RuntimeInitializeOnLoadMethodAttribute>();
							if (attribute != null && method.GetParameters().Length == 0 && !method.ContainsGenericParameters)
							{
								(attribute.loadType == RuntimeInitializeLoadType.BeforeSceneLoad ? before : after).Add(method);
							}
						}
					}
					catch (Exception)
					{
						// A type that cannot load holds no initializer the program can run.
					}
				}
			}
			// Only BeforeSceneLoad initializers run in this first group. Every other load type,
			// including SubsystemRegistration, AfterAssembliesLoaded and BeforeSplashScreen, waits
			// for the second group with AfterSceneLoad, whereas Unity runs those three types
			// before BeforeSceneLoad.
			foreach (MethodInfo method in before)
			{
				InvokeStatic(method);
			}
			foreach (MethodInfo method in after)
			{
				InvokeStatic(method);
			}
		}

		private static bool IsFrameworkAssembly(AssemblyName name)
		{
			string n = name.Name ?? string.Empty;
			return n == "mscorlib" || n == "netstandard" || n.StartsWith("System", StringComparison.Ordinal) || n.StartsWith("Microsoft", StringComparison.Ordinal);
		}

		private static void InvokeStatic(MethodInfo method)
		{
			try
			{
				method.Invoke(null, null);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException ?? e);
			}
		}

		// Runs one frame: Start, Update, coroutines, Invokes, LateUpdate, camera renders, end-of-frame coroutines, destroys.
		public static void Step(float deltaTime = 1f / 60f)
		{
			Time.Advance(deltaTime);
			SceneManager.ProcessPendingLoads();

			while (Time.fixedTime + Time.fixedDeltaTime <= Time.time)
			{
				Time.AdvanceFixed();
				foreach (MonoBehaviour mb in s_behaviours.ToArray())
				{
					if (mb.m_started && Runs(mb))
					{
						EngineMessages.Call(mb, "FixedUpdate");
					}
				}
			}

			foreach (MonoBehaviour mb in s_behaviours.ToArray())
			{
				if (!mb.m_started && Runs(mb))
				{
					mb.m_started = true;
					EngineMessages.Call(mb, "Start");
				}
			}
			foreach (MonoBehaviour mb in s_behaviours.ToArray())
			{
				if (mb.m_started && Runs(mb))
				{
					EngineMessages.Call(mb, "Update");
				}
			}
			foreach (Coroutine c in s_coroutines.ToArray())
			{
				if (c.m_lastStepFrame != Time.frameCount && c.Ready() && CoroutineOwnerRuns(c))
				{
					c.Step();
				}
			}
			RunInvokes();
			foreach (MonoBehaviour mb in s_behaviours.ToArray())
			{
				if (mb.m_started && Runs(mb))
				{
					EngineMessages.Call(mb, "LateUpdate");
				}
			}
			// The enabled cameras render, lowest depth first (their scripts get the render calls).
			List<Camera> cameras = new List<Camera>(Camera.allCameras);
			cameras.Sort((a, b) => a.depth.CompareTo(b.depth));
			foreach (Camera camera in cameras)
			{
				camera.Render();
			}
			// OnGUI is called once per frame here, while Unity calls it several times per frame:
			// once for the layout pass and again for each GUI event, including the repaint.
			foreach (MonoBehaviour mb in s_behaviours.ToArray())
			{
				if (mb.m_started && Runs(mb))
				{
					EngineMessages.Call(mb, "OnGUI");
				}
			}
			foreach (Coroutine c in s_coroutines.ToArray())
			{
				if (!c.m_finished && c.WaitsForEndOfFrame && CoroutineOwnerRuns(c))
				{
					c.StepEndOfFrame();
				}
			}
			s_coroutines.RemoveAll(c => c.m_finished);
			for (int i = s_delayedDestroys.Count - 1; i >= 0; i--)
			{
				if (Time.time >= s_delayedDestroys[i].Value)
				{
					Object o = s_delayedDestroys[i].Key;
					s_delayedDestroys.RemoveAt(i);
					Object.Destroy(o);
				}
			}
			ProcessDestroys();
		}

		// Destroys every object and resets time and scenes (for tests).
		public static void Reset()
		{
			foreach (GameObject go in s_objects.ToArray())
			{
				if (go.transform.parent == null)
				{
					go.DestroyNow();
				}
			}
			s_objects.Clear();
			s_behaviours.Clear();
			s_coroutines.Clear();
			s_invokes.Clear();
			s_destroyQueue.Clear();
			s_delayedDestroys.Clear();
			ExceptionCount = 0;
			Time.ResetClock();
			Screen.SetResolution(1920, 1080, true);
			SceneManager.ResetScenes();
		}

		// A camera's render calls the scripts on its object.
		internal static void CallOnObject(GameObject go, string message)
		{
			foreach (Component c in go.m_components.ToArray())
			{
				if (c is MonoBehaviour mb && Runs(mb))
				{
					EngineMessages.Call(mb, message);
				}
			}
		}

		private static bool Runs(MonoBehaviour mb)
		{
			return !mb.m_destroyed && mb.enabled && mb.m_gameObject != null && mb.m_gameObject.m_activeInHierarchy;
		}

		private static bool CoroutineOwnerRuns(Coroutine c)
		{
			MonoBehaviour owner = c.m_owner;
			if (owner.m_destroyed || !owner.m_gameObject.m_activeInHierarchy)
			{
				c.Stop();
				return false;
			}
			return true;
		}

		private static void RunInvokes()
		{
			foreach (InvokeEntry entry in s_invokes.ToArray())
			{
				if (entry.Target.m_destroyed)
				{
					s_invokes.Remove(entry);
					continue;
				}
				if (Time.time < entry.Time || !s_invokes.Contains(entry))
				{
					continue;
				}
				if (entry.RepeatRate > 0f)
				{
					entry.Time += entry.RepeatRate;
				}
				else
				{
					s_invokes.Remove(entry);
				}
				if (entry.Target.m_gameObject.m_activeInHierarchy || entry.RepeatRate <= 0f)
				{
					EngineMessages.Call(entry.Target, entry.Method);
				}
			}
		}

		private static void ProcessDestroys()
		{
			while (s_destroyQueue.Count > 0)
			{
				Object[] queue = s_destroyQueue.ToArray();
				s_destroyQueue.Clear();
				foreach (Object o in queue)
				{
					o.DestroyNow();
				}
			}
		}

		internal static void QueueDestroy(Object o)
		{
			s_destroyQueue.Add(o);
		}

		internal static void DestroyLater(Object o, float delay)
		{
			s_delayedDestroys.Add(new KeyValuePair<Object, float>(o, Time.time + delay));
		}

		internal static void Register(GameObject go)
		{
			s_objects.Add(go);
		}

		internal static void Unregister(GameObject go)
		{
			s_objects.Remove(go);
		}

		internal static void RegisterBehaviour(MonoBehaviour mb)
		{
			s_behaviours.Add(mb);
		}

		internal static void UnregisterBehaviour(MonoBehaviour mb)
		{
			s_behaviours.Remove(mb);
		}

		internal static IEnumerable<GameObject> LiveGameObjects()
		{
			return s_objects.ToArray();
		}

		internal static IEnumerable<Object> FindLive(Type type, bool includeInactive)
		{
			foreach (GameObject go in s_objects.ToArray())
			{
				if (go.m_destroyed || (!includeInactive && !go.m_activeInHierarchy))
				{
					continue;
				}
				if (type.IsInstanceOfType(go))
				{
					yield return go;
					continue;
				}
				foreach (Component c in go.m_components.ToArray())
				{
					if (!c.m_destroyed && type.IsInstanceOfType(c))
					{
						yield return c;
					}
				}
			}
			if (typeof(ScriptableObject).IsAssignableFrom(type) || type.IsAssignableFrom(typeof(ScriptableObject)))
			{
				foreach (ScriptableObject o in ScriptableObject.Live())
				{
					if (type.IsInstanceOfType(o))
					{
						yield return o;
					}
				}
			}
		}

		internal static void AddCoroutine(Coroutine c)
		{
			s_coroutines.Add(c);
		}

		internal static List<Coroutine> CoroutinesOf(MonoBehaviour owner)
		{
			return s_coroutines.FindAll(c => c.m_owner == (object)owner && !c.m_finished);
		}

		internal static void AddInvoke(MonoBehaviour target, string method, float time, float repeatRate)
		{
			s_invokes.Add(new InvokeEntry { Target = target, Method = method, Time = Time.time + time, RepeatRate = repeatRate });
		}

		internal static void CancelInvoke(MonoBehaviour target, string method)
		{
			s_invokes.RemoveAll(e => e.Target == (object)target && (method == null || e.Method == method));
		}

		// Destroys the scene objects not kept across loads (SceneManager.LoadScene).
		internal static void DestroySceneObjects()
		{
			foreach (GameObject go in s_objects.ToArray())
			{
				if (!go.m_destroyed && go.transform.parent == null && !go.m_dontDestroyOnLoad)
				{
					go.DestroyNow();
				}
			}
		}
	}
}
