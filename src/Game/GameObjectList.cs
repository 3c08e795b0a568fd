/*
 * Persistent list of SavedGameObject entries that writes and restores them in binary and writes
 * them as a JSON array. The binary layout is a count, then for each entry that entry's save
 * version and its data. LoadVersion1 reads the same layout back, passing each stored version to
 * the new entry's Load. Load registers the list with SaveLoadManager before reading, and LoadJson
 * does only that registration.
 */
using Newtonsoft.Json;
using Onyx;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Game
{
	[Serializable]
	public class GameObjectList : IPersistentData, IPersistentDataJson
	{
		public const int SaveVersion = 1;

		[NonSerialized]
		private int m_loadVersion;

		public static readonly Guid TypeID = new Guid( "215abe91-4301-449c-b128-58d6ace7c092" );
		public virtual Guid GetTypeID()
		{
			return TypeID;
		}

		public virtual int GetSaveVersion()
		{
			return SaveVersion;
		}

		/// <summary>
		/// The list lives inside this holder, and the GameObjects property reads and replaces it
		/// there.
		/// </summary>
		[HideInInspector]
		private PersistentData m_persistentGameObjectList = new PersistentData();
		public List<SavedGameObject> GameObjects
		{
			get
			{
				return m_persistentGameObjectList.GameObjects;
			}
			set
			{
				m_persistentGameObjectList.GameObjects = value;
			}
		}

		public virtual void PreSave()
		{
		}

		public virtual void PostLoad()
		{
		}

		public virtual bool ShouldSave()
		{
			return true;
		}

		/// <summary>
		/// PreSave runs on each entry just before it is written; storing the entry back at index i
		/// keeps PreSave's changes if SavedGameObject is a value type.
		/// </summary>
		public virtual void Save( BinaryWriter writer )
		{
			PersistentUtils.WriteInt( writer, m_persistentGameObjectList.GameObjects.Count );
			for (int i = 0; i < m_persistentGameObjectList.GameObjects.Count; ++i)
			{
				PersistentUtils.WriteInt( writer, m_persistentGameObjectList.GameObjects[i].GetSaveVersion() );

				SavedGameObject gameObject = m_persistentGameObjectList.GameObjects[i];
				gameObject.PreSave();
				m_persistentGameObjectList.GameObjects[i] = gameObject;

				m_persistentGameObjectList.GameObjects[i].Save( writer );
			}
		}

		public virtual void SaveJson( StringBuilder writer )
		{
			PersistentUtils.WriteJsonArrayBegin( writer, "GameObjects" );
			for (int i = 0; i < m_persistentGameObjectList.GameObjects.Count; ++i)
			{
				// Commas go between elements only, so an empty list yields an empty array.
				if (i != 0)
				{
					PersistentUtils.WriteJsonComma( writer );
				}
				PersistentUtils.WriteJsonObjectBegin( writer );
				SavedGameObject gameObject = m_persistentGameObjectList.GameObjects[i];
				gameObject.PreSave();
				m_persistentGameObjectList.GameObjects[i] = gameObject;
				m_persistentGameObjectList.GameObjects[i].SaveJson( writer );
				PersistentUtils.WriteJsonObjectEnd( writer );
			}
			PersistentUtils.WriteJsonArrayEnd( writer );
		}

		public virtual void Load( BinaryReader reader, int version )
		{
			m_loadVersion = version;

			SaveLoadManager.RegisterIPersistentDataObjectLoaded( this, version );

			// Only version 1 is accepted; other numbers throw after the list has already been
			// registered.
			switch (m_loadVersion)
			{
				case SaveVersion: // v1
					LoadVersion1( reader );
					break;

				default:
					throw new Exception( "Invalid version number " + version + " passed into " + typeof( GameObjectList ) + "." );
			}
		}

		public virtual void LoadJson( JsonTextReader jsonReader )
		{
			SaveLoadManager.RegisterIPersistentDataObjectLoaded( this, SaveVersion );
		}

		private void LoadVersion1( BinaryReader reader )
		{
			// Clearing first keeps a second load from appending to entries already present.
			GameObjects.Clear();
			int count = PersistentUtils.ReadInt( reader );
			for (int i = 0; i < count; ++i)
			{
				int version = PersistentUtils.ReadInt( reader );
				SavedGameObject gameobject = new SavedGameObject();
				gameobject.Load( reader, version );
				m_persistentGameObjectList.GameObjects.Add( gameobject );
			}
		}

		[global::System.Serializable]
		private class PersistentData
		{
			[NonSerialized]
			public List<SavedGameObject> GameObjects = new List<SavedGameObject>();
		}
	}
}
