using System.Collections.Generic;
using Onyx;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Game
{
	/// <summary>
	/// The root object of a loaded scene part (the local scene, the objects carried across scenes,
	/// a zone, the UI, temporary objects). Objects instantiated in play are parented under a
	/// container, which is what makes them belong to a level and be saved with it. Each type has
	/// one current container, registered by RegisterType (or ActivateRootObject).
	/// </summary>
	public class RootObjectContainer : OnyxBehavior
	{
		public enum ContainerType
		{
			LocalScene,
			CrossScene,
			Zone,
			UI,
			Temporary
		}

		private static Dictionary<ContainerType, RootObjectContainer> s_registeredContainers = new Dictionary<ContainerType, RootObjectContainer>();
		private static List<RootObjectContainer> s_loadedContainers = new List<RootObjectContainer>();

		public ContainerType Type = ContainerType.LocalScene;

		/// <summary>
		/// The map type of the level this container roots.
		/// </summary>
		public GameData.MapType RootMapType;

		/// <summary>
		/// The name of the scene the container was loaded with.
		/// </summary>
		public string SceneName
		{
			get { return gameObject.scene.name; }
		}

		protected override void OnyxAwake()
		{
			base.OnyxAwake();
			if (!s_loadedContainers.Contains(this))
			{
				s_loadedContainers.Add(this);
			}
			RootObjectContainer registered;
			if (!s_registeredContainers.TryGetValue(Type, out registered) || registered == null)
			{
				RegisterType();
			}
		}

		protected override void OnyxDestroy()
		{
			s_loadedContainers.Remove(this);
			RootObjectContainer registered;
			if (s_registeredContainers.TryGetValue(Type, out registered) && registered == this)
			{
				s_registeredContainers.Remove(Type);
			}
			base.OnyxDestroy();
		}

		/// <summary>
		/// Makes this container the current one of its type.
		/// </summary>
		public void RegisterType()
		{
			s_registeredContainers[Type] = this;
		}

		public void ActivateRootObject()
		{
			RegisterType();
			gameObject.SetActive(true);
		}

		public void ParentGameObjectToRootContainer(GameObject gameObject)
		{
			gameObject.transform.SetParent(transform, true);
		}

		public GameData.MapType GetRootMapType()
		{
			return RootMapType;
		}

		/// <summary>
		/// The current container of the type, or null when none is loaded.
		/// </summary>
		public static RootObjectContainer GetRootObjectContainer(ContainerType type)
		{
			RootObjectContainer container;
			if (s_registeredContainers.TryGetValue(type, out container) && container != null)
			{
				return container;
			}
			return null;
		}

		public static List<RootObjectContainer> GetAllLoadedRootObjectContainers()
		{
			s_loadedContainers.RemoveAll(container => container == null);
			return new List<RootObjectContainer>(s_loadedContainers);
		}

		public static RootObjectContainer GetRootObjectContainerForScene(Scene scene)
		{
			for (int i = 0; i < s_loadedContainers.Count; ++i)
			{
				if (s_loadedContainers[i] != null && s_loadedContainers[i].gameObject.scene == scene)
				{
					return s_loadedContainers[i];
				}
			}
			return null;
		}

		public static RootObjectContainer GetLocalSceneRootObjectContainerForScene(string sceneName)
		{
			for (int i = 0; i < s_loadedContainers.Count; ++i)
			{
				RootObjectContainer container = s_loadedContainers[i];
				if (container != null && container.Type == ContainerType.LocalScene && container.gameObject.scene.name == sceneName)
				{
					return container;
				}
			}
			return null;
		}

		/// <summary>
		/// The container the object sits under, inactive parents included; null for an object
		/// outside every container.
		/// </summary>
		public static RootObjectContainer GetParentRootObjectContainer(GameObject gameObject)
		{
			if (gameObject == null)
			{
				return null;
			}
			return gameObject.GetComponentInParent<RootObjectContainer>(true);
		}

		/// <summary>
		/// The map type of the level the object belongs to.
		/// </summary>
		public static GameData.MapType GetCurrentScene(GameObject gameObject)
		{
			RootObjectContainer container = GetParentRootObjectContainer(gameObject);
			return (container != null) ? container.GetRootMapType() : default(GameData.MapType);
		}
	}
}
