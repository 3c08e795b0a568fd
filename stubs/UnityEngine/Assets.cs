// Stand-in for the Unity engine: assets (ScriptableObject, TextAsset, AudioClip), Resources and asset bundles. No art ships: loads give null, except that a shader a bundle file names loads as a blank shader and a prefab it names as the start builds it.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public class ScriptableObject : Object
	{
		private static readonly List<WeakReference<ScriptableObject>> s_instances = new List<WeakReference<ScriptableObject>>();

		// Runs Awake and OnEnable, as the engine does on creation.
		public static ScriptableObject CreateInstance(Type type)
		{
			ScriptableObject instance = (ScriptableObject)Activator.CreateInstance(type, true);
			instance.name = string.Empty;
			s_instances.Add(new WeakReference<ScriptableObject>(instance));
			EngineMessages.CallPlain(instance, "Awake");
			EngineMessages.CallPlain(instance, "OnEnable");
			return instance;
		}

		public static T CreateInstance<T>() where T : ScriptableObject
		{
			return (T)CreateInstance(typeof(T));
		}

		internal override void DestroyNow()
		{
			if (m_destroyed)
			{
				return;
			}
			EngineMessages.CallPlain(this, "OnDisable");
			EngineMessages.CallPlain(this, "OnDestroy");
			base.DestroyNow();
		}

		internal static IEnumerable<ScriptableObject> Live()
		{
			s_instances.RemoveAll(w => !w.TryGetTarget(out ScriptableObject o) || o.m_destroyed);
			foreach (WeakReference<ScriptableObject> w in s_instances.ToArray())
			{
				if (w.TryGetTarget(out ScriptableObject o))
				{
					yield return o;
				}
			}
		}
	}

	public class TextAsset : Object
	{
		private readonly byte[] m_bytes;

		public TextAsset() : this(string.Empty)
		{
		}

		public TextAsset(string text)
		{
			m_bytes = System.Text.Encoding.UTF8.GetBytes(text ?? string.Empty);
		}

		public string text
		{
			get { return System.Text.Encoding.UTF8.GetString(m_bytes); }
		}

		public byte[] bytes
		{
			get { return m_bytes; }
		}
	}

	public sealed class AudioClip : Object
	{
		public float length { get; private set; }

		public int frequency { get; private set; } = 44100;
	}

	public sealed class AssetBundleRequest : AsyncOperation
	{
		public Object asset { get; internal set; }
	}

	// A bundle file names its assets but carries no art here: each asset loads as null.
	public sealed class AssetBundle : Object
	{
		private static readonly List<AssetBundle> s_loaded = new List<AssetBundle>();
		private string m_path;
		private readonly Dictionary<string, GameObject> m_prefabs = new Dictionary<string, GameObject>(StringComparer.OrdinalIgnoreCase);

		// What a prefab the bundle names holds: the start fills the prefab (an asset, outside the scenes) with the
		// components of the record that names it.
		public static Action<string, GameObject> PrefabBuilder;

		public static AssetBundle LoadFromFile(string path)
		{
			if (!File.Exists(path))
			{
				Debug.LogError("Unable to open archive file: " + path);
				return null;
			}
			AssetBundle bundle = new AssetBundle { name = Path.GetFileName(path), m_path = path };
			s_loaded.Add(bundle);
			return bundle;
		}

		public bool Contains(string name)
		{
			return false;
		}

		public string[] GetAllAssetNames()
		{
			return new string[0];
		}

		// A bundle file's lines "Type<TAB>name" name its assets. No art ships: a shader it names
		// loads as the blank shader of that name, a prefab as the start builds it (once, as the
		// engine loads an asset once), every other asset as null.
		public Object LoadAsset(string name)
		{
			foreach (string line in File.ReadAllLines(m_path))
			{
				string[] parts = line.Split('\t');
				if (parts.Length == 2 && parts[0] == "Shader" && string.Equals(parts[1], name, StringComparison.OrdinalIgnoreCase))
				{
					return Shader.Find(parts[1]);
				}
				if (parts.Length == 2 && parts[0] == "GameObject" && string.Equals(parts[1], name, StringComparison.OrdinalIgnoreCase) && PrefabBuilder != null)
				{
					if (!m_prefabs.TryGetValue(parts[1], out GameObject prefab) || prefab == null)
					{
						prefab = GameObject.CreateAsset(Path.GetFileName(parts[1]));
						PrefabBuilder(parts[1], prefab);
						m_prefabs[parts[1]] = prefab;
					}
					return prefab;
				}
			}
			return null;
		}

		public Object LoadAsset(string name, Type type)
		{
			return null;
		}

		public AssetBundleRequest LoadAssetAsync(string name)
		{
			return new AssetBundleRequest();
		}

		public void Unload(bool unloadAllLoadedObjects)
		{
			s_loaded.Remove(this);
		}
	}

	// Nothing ships under Resources: loads give null.
	public static class Resources
	{
		public static Object Load(string path)
		{
			return null;
		}

		public static Object Load(string path, Type systemTypeInstance)
		{
			return null;
		}

		public static T Load<T>(string path) where T : Object
		{
			return null;
		}

		public static Object[] FindObjectsOfTypeAll(Type type)
		{
			return new List<Object>(EngineHost.FindLive(type, true)).ToArray();
		}

		public static AsyncOperation UnloadUnusedAssets()
		{
			return new AsyncOperation();
		}
	}
}
