// Stand-in for the Unity engine: Component and Behaviour (the parts every component shares).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject m_gameObject;

		public GameObject gameObject
		{
			get { return m_gameObject; }
		}

		public Transform transform
		{
			get { return m_gameObject?.transform; }
		}

		public override string name
		{
			get { return m_gameObject != null ? m_gameObject.name : base.name; }
			set
			{
				if (m_gameObject != null)
				{
					m_gameObject.name = value;
				}
				else
				{
					base.name = value;
				}
			}
		}

		public bool CompareTag(string tag)
		{
			return m_gameObject.CompareTag(tag);
		}

		public T GetComponent<T>()
		{
			return m_gameObject.GetComponent<T>();
		}

		public Component GetComponent(string type)
		{
			return m_gameObject.GetComponent(type);
		}

		public T[] GetComponents<T>()
		{
			return m_gameObject.GetComponents<T>();
		}

		public T GetComponentInChildren<T>()
		{
			return m_gameObject.GetComponentInChildren<T>();
		}

		public T GetComponentInChildren<T>(bool includeInactive)
		{
			return m_gameObject.GetComponentInChildren<T>(includeInactive);
		}

		public T[] GetComponentsInChildren<T>()
		{
			return m_gameObject.GetComponentsInChildren<T>();
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			return m_gameObject.GetComponentsInChildren<T>(includeInactive);
		}

		public void GetComponentsInChildren<T>(bool includeInactive, List<T> results)
		{
			m_gameObject.GetComponentsInChildren(includeInactive, results);
		}

		public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
		{
			return m_gameObject.GetComponentsInChildren(type, includeInactive);
		}

		public T GetComponentInParent<T>()
		{
			return m_gameObject.GetComponentInParent<T>();
		}

		public T GetComponentInParent<T>(bool includeInactive)
		{
			return m_gameObject.GetComponentInParent<T>(includeInactive);
		}

		public void SendMessage(string methodName)
		{
			m_gameObject.SendMessage(methodName);
		}

		public void SendMessage(string methodName, object value)
		{
			m_gameObject.SendMessage(methodName, value);
		}

		public void SendMessage(string methodName, SendMessageOptions options)
		{
			m_gameObject.SendMessage(methodName, options);
		}

		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			m_gameObject.SendMessage(methodName, value, options);
		}

		// Engine lifecycle hooks -------------------------------------------------------

		internal virtual void OnEnterWorld()
		{
		}

		internal virtual void OnHierarchyActivated()
		{
		}

		internal virtual void OnHierarchyDeactivated()
		{
		}

		internal virtual void ResetLifecycle()
		{
		}

		internal Component CloneFor(GameObject owner)
		{
			// A fresh instance (its own field initializers run); EngineCloning.CopyFields fills it once the whole hierarchy is mapped.
			Component copy = (Component)Activator.CreateInstance(GetType(), true);
			copy.m_gameObject = owner;
			return copy;
		}

		internal override void DestroyNow()
		{
			if (this is Transform)
			{
				Debug.LogError("Can't destroy Transform component of '" + name + "'.");
				return;
			}
			DestroyComponentNow(true);
		}

		// alone: only this component goes (its object stays).
		internal virtual void DestroyComponentNow(bool alone)
		{
			if (m_destroyed)
			{
				return;
			}
			if (alone && m_gameObject != null && m_gameObject.m_activeInHierarchy)
			{
				OnHierarchyDeactivated();
			}
			OnDestroyed();
			m_destroyed = true;
			if (alone && m_gameObject != null)
			{
				m_gameObject.m_components.Remove(this);
			}
		}

		internal virtual void OnDestroyed()
		{
		}
	}

	public class Behaviour : Component
	{
		private bool m_enabled = true;

		public bool enabled
		{
			get { return m_enabled; }
			set
			{
				if (m_enabled == value)
				{
					return;
				}
				m_enabled = value;
				if (m_gameObject != null && m_gameObject.m_activeInHierarchy && !m_destroyed)
				{
					OnEnabledChanged();
				}
			}
		}

		public bool isActiveAndEnabled
		{
			get { return m_enabled && m_gameObject != null && m_gameObject.m_activeInHierarchy && !m_destroyed; }
		}

		internal virtual void OnEnabledChanged()
		{
		}
	}
}
