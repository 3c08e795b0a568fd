// Stand-in for the Unity engine: GameObject (components, activation, tags, lookup).
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public enum PrimitiveType
	{
		Sphere,
		Capsule,
		Cylinder,
		Cube,
		Plane,
		Quad
	}

	public enum SendMessageOptions
	{
		RequireReceiver,
		DontRequireReceiver
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> m_components = new List<Component>();
		private bool m_activeSelf = true;
		internal bool m_activeInHierarchy;
		internal bool m_inWorld;
		internal bool m_dontDestroyOnLoad;
		internal int m_sceneHandle;
		private Transform m_transform;

		/// <summary>
		/// Any string is accepted as a tag here, unlike Unity, whose setter throws for a tag not
		/// defined in the project's tag list.
		/// </summary>
		public string tag { get; set; } = "Untagged";

		public int layer { get; set; }

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name) : this(name, true)
		{
		}

		private GameObject(string name, bool enterWorld)
		{
			this.name = name;
			m_transform = new Transform();
			m_transform.m_gameObject = this;
			m_components.Add(m_transform);
			m_sceneHandle = SceneManager.ActiveSceneHandle;
			if (enterWorld)
			{
				EnterWorld();
			}
		}

		// A prefab asset: outside the running world, so its components do not wake until it is instantiated.
		internal static GameObject CreateAsset(string name)
		{
			return new GameObject(name, false);
		}

		public GameObject gameObject
		{
			get { return this; }
		}

		public Transform transform
		{
			get { return m_transform; }
		}

		public Scene scene
		{
			get
			{
				GameObject root = transform.root.gameObject;
				return SceneManager.SceneFromHandle(root.m_dontDestroyOnLoad ? -1 : root.m_sceneHandle);
			}
		}

		public bool activeSelf
		{
			get { return m_activeSelf; }
		}

		public bool activeInHierarchy
		{
			get { return m_activeInHierarchy; }
		}

		[Obsolete]
		public bool active
		{
			get { return m_activeInHierarchy; }
			set { SetActive(value); }
		}

		public void SetActive(bool value)
		{
			if (m_activeSelf == value)
			{
				return;
			}
			m_activeSelf = value;
			RefreshActive();
		}

		internal bool ComputeActiveInHierarchy()
		{
			if (!m_inWorld || m_destroyed || !m_activeSelf)
			{
				return false;
			}
			Transform parent = m_transform.m_parent;
			return parent == null || parent.m_gameObject.m_activeInHierarchy;
		}

		// Re-evaluates activeInHierarchy for this object and its children, calling OnEnable/OnDisable (and the first Awake) as the engine does.
		internal void RefreshActive()
		{
			bool now = ComputeActiveInHierarchy();
			if (now != m_activeInHierarchy)
			{
				m_activeInHierarchy = now;
				foreach (Component c in m_components.ToArray())
				{
					if (!c.m_destroyed && c.m_gameObject == this)
					{
						if (now)
						{
							c.OnHierarchyActivated();
						}
						else
						{
							c.OnHierarchyDeactivated();
						}
					}
				}
			}
			foreach (Transform child in m_transform.m_children.ToArray())
			{
				child.m_gameObject.RefreshActive();
			}
		}

		// Puts a freshly built (or cloned) hierarchy into the running world.
		internal void EnterWorld()
		{
			m_inWorld = true;
			EngineHost.Register(this);
			foreach (Component c in m_components)
			{
				c.OnEnterWorld();
			}
			foreach (Transform child in m_transform.m_children.ToArray())
			{
				if (!child.m_gameObject.m_inWorld)
				{
					child.m_gameObject.EnterWorld();
				}
			}
			if (m_transform.m_parent == null || m_transform.m_parent.m_gameObject.m_inWorld)
			{
				RefreshActive();
			}
		}

		internal GameObject CloneHierarchy(Dictionary<Object, Object> map)
		{
			GameObject clone = new GameObject(name, false);
			map[this] = clone;
			map[m_transform] = clone.m_transform;
			clone.m_activeSelf = m_activeSelf;
			clone.tag = tag;
			clone.layer = layer;
			clone.hideFlags = hideFlags;
			clone.m_transform.CopyLocalFrom(m_transform);
			foreach (Component c in m_components)
			{
				if (c is Transform || c.m_destroyed)
				{
					continue;
				}
				Component copy = c.CloneFor(clone);
				clone.m_components.Add(copy);
				map[c] = copy;
			}
			foreach (Transform child in m_transform.m_children)
			{
				if (child.m_gameObject.m_destroyed)
				{
					continue;
				}
				GameObject childClone = child.m_gameObject.CloneHierarchy(map);
				childClone.m_transform.m_parent = clone.m_transform;
				clone.m_transform.m_children.Add(childClone.m_transform);
			}
			return clone;
		}

		internal override void DestroyNow()
		{
			if (m_destroyed)
			{
				return;
			}
			foreach (Transform child in m_transform.m_children.ToArray())
			{
				child.m_gameObject.DestroyNow();
			}
			bool wasActive = m_activeInHierarchy;
			m_activeInHierarchy = false;
			foreach (Component c in m_components.ToArray())
			{
				if (wasActive)
				{
					c.OnHierarchyDeactivated();
				}
			}
			foreach (Component c in m_components.ToArray())
			{
				c.DestroyComponentNow(false);
			}
			m_transform.DetachFromParent();
			m_destroyed = true;
			m_inWorld = false;
			EngineHost.Unregister(this);
		}

		// Components -------------------------------------------------------

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type componentType)
		{
			if (typeof(Transform).IsAssignableFrom(componentType))
			{
				return m_transform;
			}
			Component c = (Component)Activator.CreateInstance(componentType, true);
			c.m_gameObject = this;
			foreach (object attribute in componentType.GetCustomAttributes(typeof(RequireComponent), true))
			{
				RequireComponent require = (RequireComponent)attribute;
				foreach (Type required in new Type[] { require.m_Type0, require.m_Type1, require.m_Type2 })
				{
					if (required != null && GetComponent(required) == null)
					{
						AddComponent(required);
					}
				}
			}
			m_components.Add(c);
			if (m_inWorld)
			{
				c.OnEnterWorld();
				if (m_activeInHierarchy)
				{
					c.OnHierarchyActivated();
				}
			}
			return c;
		}

		public T GetComponent<T>()
		{
			return (T)(object)GetComponent(typeof(T));
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in m_components)
			{
				if (!c.m_destroyed && type.IsInstanceOfType(c))
				{
					return c;
				}
			}
			return null;
		}

		public Component GetComponent(string type)
		{
			foreach (Component c in m_components)
			{
				if (!c.m_destroyed && c.GetType().Name == type)
				{
					return c;
				}
			}
			return null;
		}

		public T[] GetComponents<T>()
		{
			List<T> result = new List<T>();
			CollectComponents(typeof(T), true, false, result);
			return result.ToArray();
		}

		public void GetComponents<T>(List<T> results)
		{
			results.Clear();
			CollectComponents(typeof(T), true, false, results);
		}

		public T GetComponentInChildren<T>()
		{
			return GetComponentInChildren<T>(false);
		}

		public T GetComponentInChildren<T>(bool includeInactive)
		{
			return (T)(object)GetComponentInChildren(typeof(T), includeInactive);
		}

		public Component GetComponentInChildren(Type type, bool includeInactive)
		{
			if (!includeInactive && !m_activeInHierarchy && m_inWorld)
			{
				return null;
			}
			Component c = GetComponent(type);
			if (c != null)
			{
				return c;
			}
			foreach (Transform child in m_transform.m_children)
			{
				if (includeInactive || child.m_gameObject.m_activeSelf)
				{
					c = child.m_gameObject.GetComponentInChildren(type, includeInactive);
					if (c != null)
					{
						return c;
					}
				}
			}
			return null;
		}

		public T[] GetComponentsInChildren<T>()
		{
			return GetComponentsInChildren<T>(false);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			List<T> result = new List<T>();
			CollectComponents(typeof(T), includeInactive, true, result);
			return result.ToArray();
		}

		public void GetComponentsInChildren<T>(bool includeInactive, List<T> results)
		{
			results.Clear();
			CollectComponents(typeof(T), includeInactive, true, results);
		}

		public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
		{
			List<Component> result = new List<Component>();
			CollectComponents(type, includeInactive, true, result);
			return result.ToArray();
		}

		public T GetComponentInParent<T>()
		{
			return (T)(object)GetComponentInParent(typeof(T));
		}

		public T GetComponentInParent<T>(bool includeInactive)
		{
			return (T)(object)GetComponentInParent(typeof(T), includeInactive);
		}

		public Component GetComponentInParent(Type type, bool includeInactive = false)
		{
			for (Transform t = m_transform; t != null; t = t.m_parent)
			{
				if (includeInactive || t.m_gameObject.m_activeInHierarchy || !t.m_gameObject.m_inWorld)
				{
					Component c = t.m_gameObject.GetComponent(type);
					if (c != null)
					{
						return c;
					}
				}
			}
			return null;
		}

		internal void CollectComponents<T>(Type type, bool includeInactive, bool recurse, List<T> result)
		{
			foreach (Component c in m_components)
			{
				if (!c.m_destroyed && type.IsInstanceOfType(c))
				{
					result.Add((T)(object)c);
				}
			}
			if (!recurse)
			{
				return;
			}
			foreach (Transform child in m_transform.m_children)
			{
				if (includeInactive || child.m_gameObject.m_activeSelf)
				{
					child.m_gameObject.CollectComponents(type, includeInactive, true, result);
				}
			}
		}

		// Messages -------------------------------------------------------

		public bool CompareTag(string tag)
		{
			return this.tag == tag;
		}

		public void SendMessage(string methodName)
		{
			SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
		}

		public void SendMessage(string methodName, object value)
		{
			SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
		}

		public void SendMessage(string methodName, SendMessageOptions options)
		{
			SendMessage(methodName, null, options);
		}

		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			bool received = false;
			foreach (Component c in m_components.ToArray())
			{
				if (c is MonoBehaviour mb && !mb.m_destroyed)
				{
					received |= EngineMessages.Send(mb, methodName, value);
				}
			}
			if (!received && options == SendMessageOptions.RequireReceiver)
			{
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
			}
		}

		// Lookup -------------------------------------------------------

		public static GameObject Find(string name)
		{
			if (name.Contains("/"))
			{
				string path = name.TrimStart('/');
				int slash = path.IndexOf('/');
				string rootName = slash < 0 ? path : path.Substring(0, slash);
				foreach (GameObject go in EngineHost.LiveGameObjects())
				{
					if (go.m_activeInHierarchy && go.m_transform.m_parent == null && go.name == rootName)
					{
						if (slash < 0)
						{
							return go;
						}
						Transform found = go.m_transform.Find(path.Substring(slash + 1));
						if (found != null && found.m_gameObject.m_activeInHierarchy)
						{
							return found.m_gameObject;
						}
					}
				}
				return null;
			}
			foreach (GameObject go in EngineHost.LiveGameObjects())
			{
				if (go.m_activeInHierarchy && go.name == name)
				{
					return go;
				}
			}
			return null;
		}

		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			List<GameObject> result = new List<GameObject>();
			foreach (GameObject go in EngineHost.LiveGameObjects())
			{
				if (go.m_activeInHierarchy && go.tag == tag)
				{
					result.Add(go);
				}
			}
			return result.ToArray();
		}

		public static GameObject CreatePrimitive(PrimitiveType type)
		{
			GameObject go = new GameObject(type.ToString());
			// Here every primitive gets an empty Mesh that carries only the type name, plus a
			// BoxCollider. Unity fills in the built-in mesh and gives spheres a SphereCollider,
			// capsules and cylinders a CapsuleCollider, and planes and quads a MeshCollider.
			go.AddComponent<MeshFilter>().sharedMesh = new Mesh { name = type.ToString() };
			go.AddComponent<MeshRenderer>();
			go.AddComponent<BoxCollider>();
			return go;
		}
	}
}
