// Stand-in for the Unity engine: the base Object (names, identity, instantiate, destroy, find).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	[Flags]
	public enum HideFlags
	{
		None = 0,
		HideInHierarchy = 1,
		HideInInspector = 2,
		DontSaveInEditor = 4,
		NotEditable = 8,
		DontSaveInBuild = 16,
		DontUnloadUnusedAsset = 32,
		DontSave = 52,
		HideAndDontSave = 61
	}

	public class Object
	{
		private static int s_nextInstanceId = 1;
		private readonly int m_instanceId;
		private string m_name = string.Empty;
		internal bool m_destroyed;
		internal bool m_destroyPending;

		public HideFlags hideFlags { get; set; }

		public Object()
		{
			m_instanceId = s_nextInstanceId++;
		}

		public virtual string name
		{
			get { return m_name; }
			set { m_name = value ?? string.Empty; }
		}

		public int GetInstanceID()
		{
			return m_instanceId;
		}

		public override string ToString()
		{
			return name + " (" + GetType().FullName + ")";
		}

		public override bool Equals(object other)
		{
			Object o = other as Object;
			if (o == null && other != null && !(other is Object))
			{
				return false;
			}
			return this == o;
		}

		public override int GetHashCode()
		{
			return m_instanceId;
		}

		private static bool IsNull(Object o)
		{
			return ReferenceEquals(o, null) || o.m_destroyed;
		}

		public static bool operator ==(Object a, Object b)
		{
			bool an = IsNull(a);
			bool bn = IsNull(b);
			if (an || bn)
			{
				return an && bn;
			}
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		public static implicit operator bool(Object o)
		{
			return !IsNull(o);
		}

		// Instantiate -------------------------------------------------------

		public static T Instantiate<T>(T original) where T : Object
		{
			return (T)CloneObject(original, null, false, null, null);
		}

		public static T Instantiate<T>(T original, Transform parent) where T : Object
		{
			return (T)CloneObject(original, parent, false, null, null);
		}

		public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
		{
			return (T)CloneObject(original, parent, worldPositionStays, null, null);
		}

		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
		{
			return (T)CloneObject(original, null, false, position, rotation);
		}

		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
		{
			return (T)CloneObject(original, parent, false, position, rotation);
		}

		public static Object Instantiate(Object original)
		{
			return CloneObject(original, null, false, null, null);
		}

		public static Object Instantiate(Object original, Transform parent)
		{
			return CloneObject(original, parent, false, null, null);
		}

		public static Object Instantiate(Object original, Transform parent, bool worldPositionStays)
		{
			return CloneObject(original, parent, worldPositionStays, null, null);
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			return CloneObject(original, null, false, position, rotation);
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent)
		{
			return CloneObject(original, parent, false, position, rotation);
		}

		private static Object CloneObject(Object original, Transform parent, bool worldPositionStays, Vector3? position, Quaternion? rotation)
		{
			if (original == null)
			{
				throw new ArgumentException("The Object you want to instantiate is null.");
			}
			GameObject go = original as GameObject;
			Component comp = original as Component;
			if (go == null && comp != null)
			{
				go = comp.gameObject;
			}
			if (go == null)
			{
				// The copy is a memberwise clone, so reference-typed fields such as lists or
				// arrays stay shared with the original. The engine instead copies the serialized
				// data, so its clone gets its own lists.
				Object copy = original.ShallowClone();
				copy.ResetIdentity();
				copy.name = original.name + "(Clone)";
				return copy;
			}
			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			GameObject clone = go.CloneHierarchy(map);
			clone.name = go.name + "(Clone)";
			foreach (KeyValuePair<Object, Object> pair in map)
			{
				if (pair.Key is Component source && !(source is Transform))
				{
					EngineCloning.CopyFields(source, (Component)pair.Value, map);
				}
			}
			Transform t = clone.transform;
			if (position.HasValue)
			{
				t.SetParent(parent, false);
				t.position = position.Value;
				t.rotation = rotation.Value;
			}
			else if (parent != null)
			{
				if (worldPositionStays)
				{
					t.SetParent(parent, true);
				}
				else
				{
					t.SetParent(parent, false);
				}
			}
			if (!clone.m_inWorld)
			{
				clone.EnterWorld();
			}
			if (comp != null)
			{
				return map[comp];
			}
			return clone;
		}

		internal virtual Object ShallowClone()
		{
			return (Object)MemberwiseClone();
		}

		internal void ResetIdentity()
		{
			typeof(Object).GetField("m_instanceId", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(this, s_nextInstanceId++);
			m_destroyed = false;
			m_destroyPending = false;
		}

		// Destroy -------------------------------------------------------

		public static void Destroy(Object obj)
		{
			Destroy(obj, 0f);
		}

		public static void Destroy(Object obj, float t)
		{
			if (obj == null || obj.m_destroyPending)
			{
				return;
			}
			if (t > 0f)
			{
				EngineHost.DestroyLater(obj, t);
				return;
			}
			obj.m_destroyPending = true;
			EngineHost.QueueDestroy(obj);
		}

		public static void DestroyImmediate(Object obj)
		{
			DestroyImmediate(obj, false);
		}

		/// <summary>
		/// Here allowDestroyingAssets is ignored and any object is destroyed. The engine refuses to
		/// destroy an asset unless it is true.
		/// </summary>
		public static void DestroyImmediate(Object obj, bool allowDestroyingAssets)
		{
			if (obj == null)
			{
				return;
			}
			obj.m_destroyPending = true;
			obj.DestroyNow();
		}

		internal virtual void DestroyNow()
		{
			m_destroyed = true;
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject;
			if (go == null && target is Component c)
			{
				go = c.gameObject;
			}
			if (go != null)
			{
				// This marks the root of the hierarchy instead. The engine accepts only root
				// objects and components on them; for a child it logs a warning and does nothing.
				go.transform.root.gameObject.m_dontDestroyOnLoad = true;
			}
		}

		// Find -------------------------------------------------------

		public static T FindObjectOfType<T>() where T : Object
		{
			return (T)FindObjectOfType(typeof(T));
		}

		public static Object FindObjectOfType(Type type)
		{
			return FindObjectOfType(type, false);
		}

		public static Object FindObjectOfType(Type type, bool includeInactive)
		{
			foreach (Object o in EngineHost.FindLive(type, includeInactive))
			{
				return o;
			}
			return null;
		}

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			return FindObjectsOfType<T>(false);
		}

		public static T[] FindObjectsOfType<T>(bool includeInactive) where T : Object
		{
			List<T> result = new List<T>();
			foreach (Object o in EngineHost.FindLive(typeof(T), includeInactive))
			{
				result.Add((T)o);
			}
			return result.ToArray();
		}
	}
}
