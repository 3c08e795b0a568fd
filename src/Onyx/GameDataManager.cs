using System;
using System.Collections.Generic;

namespace Onyx
{
	/// <summary>
	/// Holds every loaded game data record by ID, in load order, and answers the lookups by ID,
	/// by type and by predicate. Components resolve their ID references through it.
	/// </summary>
	public class GameDataManager : IGameDataProvider
	{
		private Dictionary<Guid, GameDataObject> m_gameDataObjects = new Dictionary<Guid, GameDataObject>();
		/// <summary>
		/// Load order; type lookups return the first match in this order.
		/// </summary>
		private List<GameDataObject> m_gameDataObjectList = new List<GameDataObject>();

		public GameDataManager()
		{
		}

		/// <summary>
		/// Adds the records. A record whose ID is already loaded replaces the contents of the
		/// loaded one, which stays the instance that others hold.
		/// </summary>
		public void OverrideGameDataObjects(List<GameDataObject> gameDataObjects)
		{
			if (gameDataObjects == null)
			{
				return;
			}

			for (int i = 0; i < gameDataObjects.Count; ++i)
			{
				GameDataObject gameDataObject = gameDataObjects[i];
				if (gameDataObject == null)
				{
					continue;
				}

				GameDataObject existing;
				if (m_gameDataObjects.TryGetValue(gameDataObject.ID, out existing))
				{
					existing.OverrideContents(gameDataObject);
				}
				else
				{
					m_gameDataObjects.Add(gameDataObject.ID, gameDataObject);
					m_gameDataObjectList.Add(gameDataObject);
				}
			}
		}

		/// <summary>
		/// Links each record's components, then resolves their references against the loaded
		/// records. Runs after all bundles are in, so references find their final targets.
		/// </summary>
		public void UpdateAllReferences()
		{
			for (int i = 0; i < m_gameDataObjectList.Count; ++i)
			{
				m_gameDataObjectList[i].AssignComponentLinks();
			}
			for (int i = 0; i < m_gameDataObjectList.Count; ++i)
			{
				m_gameDataObjectList[i].UpdateReferences(this);
			}
		}

		public GameDataObject GetGameDataObject(Guid id)
		{
			GameDataObject gameDataObject;
			m_gameDataObjects.TryGetValue(id, out gameDataObject);
			return gameDataObject;
		}

		public T GetGameDataObject<T>(Guid id) where T : GameDataObject
		{
			return GetGameDataObject(id) as T;
		}

		public T GetGameDataObject<T>(Predicate<GameDataObject> predicate) where T : GameDataObject
		{
			for (int i = 0; i < m_gameDataObjectList.Count; ++i)
			{
				T gameDataObject = m_gameDataObjectList[i] as T;
				if (gameDataObject != null && predicate(gameDataObject))
				{
					return gameDataObject;
				}
			}
			return null;
		}

		public GameDataObject GetGameDataObject(Predicate<GameDataObject> predicate, Type gameDataType)
		{
			for (int i = 0; i < m_gameDataObjectList.Count; ++i)
			{
				GameDataObject gameDataObject = m_gameDataObjectList[i];
				if (gameDataType.IsInstanceOfType(gameDataObject) && predicate(gameDataObject))
				{
					return gameDataObject;
				}
			}
			return null;
		}

		public T GetFirstObjectOfTypeFound<T>() where T : GameDataObject
		{
			for (int i = 0; i < m_gameDataObjectList.Count; ++i)
			{
				T gameDataObject = m_gameDataObjectList[i] as T;
				if (gameDataObject != null)
				{
					return gameDataObject;
				}
			}
			return null;
		}

		public IEnumerable<GameDataObject> GetGameDataObjects()
		{
			return m_gameDataObjectList;
		}

		/// <summary>
		/// The buffer is added to, not cleared.
		/// </summary>
		public void GetGameDataObjects(List<GameDataObject> buffer, Type gameDataType)
		{
			for (int i = 0; i < m_gameDataObjectList.Count; ++i)
			{
				if (gameDataType.IsInstanceOfType(m_gameDataObjectList[i]))
				{
					buffer.Add(m_gameDataObjectList[i]);
				}
			}
		}

		public void GetGameDataObjects<T>(List<T> buffer) where T : GameDataObject
		{
			for (int i = 0; i < m_gameDataObjectList.Count; ++i)
			{
				T gameDataObject = m_gameDataObjectList[i] as T;
				if (gameDataObject != null)
				{
					buffer.Add(gameDataObject);
				}
			}
		}

		public void GetGameDataObjects<T>(List<T> buffer, Predicate<GameDataObject> predicate) where T : GameDataObject
		{
			for (int i = 0; i < m_gameDataObjectList.Count; ++i)
			{
				T gameDataObject = m_gameDataObjectList[i] as T;
				if (gameDataObject != null && predicate(gameDataObject))
				{
					buffer.Add(gameDataObject);
				}
			}
		}

		public void GetGameDataObjects(List<GameDataObject> buffer, Predicate<GameDataObject> predicate, Type gameDataType)
		{
			for (int i = 0; i < m_gameDataObjectList.Count; ++i)
			{
				GameDataObject gameDataObject = m_gameDataObjectList[i];
				if (gameDataType.IsInstanceOfType(gameDataObject) && predicate(gameDataObject))
				{
					buffer.Add(gameDataObject);
				}
			}
		}
	}
}
