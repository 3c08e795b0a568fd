/*
 * Persists a reference to a GameObject as its Guid instance id and resolves the live object
 * through Game.InstanceID. Resolution happens in the constructors or lazily on the first
 * GameObject access, and the result is then cached. Binary saves write only the Guid, and Load
 * accepts version 1 alone. The conversions, equality operators, Equals and GetHashCode all compare
 * resolved GameObjects rather than ids, so two handles match when they resolve to the same object,
 * including both resolving to null.
 */
using System;
using System.IO;
using System.Text;
using UnityEngine;
using Game;

namespace Onyx
{
	// Saved Game object just saves the InstanceID of a game object so that
	// it can get the correct object after loading in
	[System.Serializable]
	public struct SavedGameObject : IPersistentData, IPersistentDataJson, System.IEquatable<SavedGameObject>
	, System.IEquatable<GameObject>
	{
		public static readonly Guid TypeID = new Guid("aca1d940-c6e3-4b81-b2c9-ceebdd1df3d4");
		
		public const int SaveVersion = 1;
		
		/// <summary>
		/// Holds the version passed to the last binary Load. It is not persisted.
		/// </summary>
		[System.NonSerialized]
		private int m_loadVersion;
		
		[Serializable]
		private struct PersistentData
		{
			/// <summary>
			/// Skipped by field serialization. The Guid is written only through Save and SaveJson.
			/// </summary>
			[NonSerialized]
			public Guid InstanceID;
		}
		
		[HideInInspector]
		private PersistentData m_persistentSavedGameObject;
		
		[System.NonSerialized]
		private GameObject m_object;
		
		/// <summary>
		/// False in a default or freshly deserialized value, so the first GameObject access
		/// performs the lookup. It stays true afterward, so a lookup that found nothing is not
		/// retried.
		/// </summary>
		[System.NonSerialized]
		private bool m_lookedForObject;
		
		public SavedGameObject(Guid instanceId)
		{
			m_loadVersion = 0;
			m_persistentSavedGameObject.InstanceID = instanceId;
			// Resolves straight away, so no later lookup happens for this value.
			m_object = Game.InstanceID.GetObjectByID(instanceId);
			m_lookedForObject = true;
		}
		
		public SavedGameObject(GameObject gameObject)
		{
			m_loadVersion = 0;
			m_persistentSavedGameObject.InstanceID = Game.InstanceID.GetObjectID(gameObject);
			m_object = gameObject;
			m_lookedForObject = true;
		}
		
		public Guid GetTypeID()
		{
			return TypeID;
		}
		
		// IPersistentData
		public int GetSaveVersion()
		{
			return SaveVersion;
		}
		
		private Guid InstanceID
		{
			get
			{
				return m_persistentSavedGameObject.InstanceID;
			}
			
			set
			{
				m_persistentSavedGameObject.InstanceID = value;
			}
		}
		
		// IPersistentData
		public void PreSave()
		{
		}
		
		public void PostLoad()
		{
		}
		
		// IPersistentDataJson
		public bool ShouldSave()
		{
			return true;
		}
		
		public void Save(BinaryWriter writer)
		{
			PersistentUtils.WriteGuid(writer, m_persistentSavedGameObject.InstanceID);
		}
		
		public void SaveJson(StringBuilder writer)
		{
			PersistentUtils.WriteJsonGuid(writer, "InstanceID", m_persistentSavedGameObject.InstanceID);
		}
		
		public void Load(BinaryReader reader, int version)
		{
			m_loadVersion = version;
			
			// Registration happens before the version check and the Guid read.
			Game.SaveLoadManager.RegisterIPersistentDataObjectLoaded(this, version);
			
			switch (m_loadVersion)
			{
			case 1:
				LoadVersion1(reader);
				break;
			
			default:
				// Any version other than 1 aborts the load, for example "Invalid version number 2
				// passed into SavedGameObject."
				throw new System.Exception("Invalid version number " + (version).ToString() + " passed into SavedGameObject.");
			}
		}
		
		public void LoadJson(Newtonsoft.Json.JsonTextReader jsonReader)
		{
			// Registers using the current SaveVersion instead of a version read from the JSON.
			Game.SaveLoadManager.RegisterIPersistentDataObjectLoaded(this, SaveVersion);
		}
		
		private void LoadVersion1(BinaryReader reader)
		{
			m_persistentSavedGameObject.InstanceID = PersistentUtils.ReadGuid(reader);
		}
		
		public GameObject GameObject
		{ 
			get {
				if (m_lookedForObject == false)
				{
					m_object = Game.InstanceID.GetObjectByID(InstanceID);
					m_lookedForObject = true;
				}
			
				return m_object;
			}
		}
		
		public static implicit operator GameObject(SavedGameObject savedObject)
		{
			return savedObject.GameObject;
		}
		
		public static implicit operator SavedGameObject(GameObject gameObject)
		{
			return new SavedGameObject(gameObject);
		}
		
		public static implicit operator bool(SavedGameObject savedObject)
		{
			// Compares with Unity's GameObject equality, so a destroyed object also converts to
			// false.
			return savedObject.GameObject != null;
		}
		
		public static bool operator==(SavedGameObject a, GameObject b)
		{
			return a.GameObject == b;
		}
		
		public static bool operator!=(SavedGameObject a, GameObject b)
		{
			return a.GameObject != b;
		}
		
		public static bool operator==(GameObject a, SavedGameObject b)
		{
			return a == b.GameObject;
		}
		
		public static bool operator!=(GameObject a, SavedGameObject b)
		{
			return a != b.GameObject;
		}
		
		public static bool operator==(SavedGameObject a, SavedGameObject b)
		{
			return a.GameObject == b.GameObject;
		}
		
		public static bool operator!=(SavedGameObject a, SavedGameObject b)
		{
			return a.GameObject != b.GameObject;
		}
		
		public override bool Equals (object obj)
		{
			if (obj is SavedGameObject)
			{
				return (SavedGameObject)obj == this;
			}
			
			if (obj is GameObject)
			{
				// The cast on this goes through the implicit conversion, resolving the object if
				// needed.
				return (GameObject)obj == (GameObject)this;
			}
			
			return false;
		}
		
		public override int GetHashCode()
		{
			// The hash comes from the resolved object so that handles equal under == hash alike.
			// An unresolved handle hashes to 0.
			GameObject resolved = GameObject;
			return resolved != null ? resolved.GetHashCode() : 0;
		}
		
		public bool Equals(SavedGameObject other)
		{
			return GameObject == other.GameObject;
		}
		
		public bool Equals(GameObject other)
		{
			return GameObject == other;
		}
	}
}
