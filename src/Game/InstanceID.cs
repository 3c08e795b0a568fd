/*
 * Gives a GameObject a persistent GUID identity and keeps static registries that map GUIDs to live
 * GameObjects. The GUID and its string form sit in a PersistentData object that is written and
 * read in binary or JSON. Unity keeps only the string, so in play mode ValidateGUID rebuilds the
 * Guid from UniqueIDString when the component initializes, is enabled or is restored. The private
 * Guid setter updates both strings, registers the object in s_extantObjects and replaces a
 * clashing GUID with a fresh one. Lookups search the special registry first, then the extant
 * registry, then the constant one.
 */
using System.Collections.Generic;
using System.Collections;
using System;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Text;
using UnityEngine;
using Onyx;

namespace Game
{
	[System.Serializable]
	[AddComponentMenu("Miscellaneous/Instance ID")]
	public class InstanceID : OnyxBehavior, IPersistentData, IPersistentDataJson, IUniqueID
	{
		#region Data Members
		#endregion

		#region Save Versions

		///////////////////////////////////////////////////////////////////////////////////
		// IF YOU UPDATE THIS VALUE, BE *SURE* TO CREATE A LOAD FUNCTION TO CONVERT OLD FILES
		///////////////////////////////////////////////////////////////////////////////////////

		public const int SaveVersion = 1;

		#endregion

		#region Save Members

		[NonSerialized]
		int m_loadVersion;

		/// <summary>
		/// The Unity-serialized holder of the identity. Every GUID accessor in this class reads or
		/// writes through it.
		/// </summary>
		[SerializeField]
		PersistentData m_persistentInstanceID;

		[System.Serializable]
		private class PersistentData
		{
			/// <summary>
			/// Excluded from serialization, so only UniqueIDString survives in the scene and the
			/// Guid has to be rebuilt from it.
			/// </summary>
			[NonSerialized]
			public Guid m_guid = new Guid( "00000000-0000-0000-0000-000000000000" );
			public string UniqueIDString = string.Empty;
		}

		#endregion

		public static readonly Guid TypeID = new Guid( "83636f5b-503c-4370-ae3e-03431074615b" );

		/// <summary>
		/// Registry for ordinary runtime objects. An entry can point at a destroyed object, which
		/// the Guid setter and ValidateGUID overwrite and ObjectExists removes.
		/// </summary>
		protected static Dictionary<Guid, GameObject> s_extantObjects = new Dictionary<Guid, GameObject>();
		/// <summary>
		/// Registry for objects whose GUID is fixed (IsGuidConstant). The Guid setter does not
		/// register a GUID that already has an entry here and does not reassign it.
		/// </summary>
		protected static Dictionary<Guid, GameObject> s_constantGuidObjects = new Dictionary<Guid, GameObject>();
		/// <summary>
		/// Registry filled only by hand, through AddSpecialObjectID and RemoveSpecialObjectID.
		/// </summary>
		protected static Dictionary<Guid, GameObject> s_specialGuidObjects = new Dictionary<Guid, GameObject>();

		#region Save Functions

		public InstanceID()
		{
			m_persistentInstanceID = new PersistentData();

			// UniqueID gets the string form of Guid.Empty while UniqueIDString stays empty, so the
			// two strings differ until SetUniqueID runs.
			Guid g = Guid.Empty;
			UniqueID = g.ToString();
		}

		public virtual Guid GetTypeID()
		{
			return TypeID;
		}

		public virtual int GetSaveVersion()
		{
			return SaveVersion;
		}

		// Don't access these directly
		private Guid m_guid { get { return m_persistentInstanceID.m_guid; } set { m_persistentInstanceID.m_guid = value; } }
		public string UniqueIDString { get { return m_persistentInstanceID.UniqueIDString; } set { m_persistentInstanceID.UniqueIDString = value; } }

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

		/// -------------------------------------------------------------------------
		/// Binary Save and Load functions

		public virtual void Save( BinaryWriter writer )
		{
			// Writes the GUID first and then the string. LoadVersion1 reads them back in the same
			// order, so a change to one needs the same change to the other plus a new SaveVersion.
			PersistentUtils.WriteGuid( writer, m_persistentInstanceID.m_guid );
			PersistentUtils.WriteString( writer, m_persistentInstanceID.UniqueIDString );
		}

		public virtual void SaveJson( StringBuilder writer)
		{
			PersistentUtils.WriteJsonGuid(writer, "m_guid", m_persistentInstanceID.m_guid);
			PersistentUtils.WriteJsonComma(writer);

			PersistentUtils.WriteJsonString(writer, "UniqueIDString", m_persistentInstanceID.UniqueIDString);
		}

		public virtual void Load( BinaryReader reader, int version )
		{
			m_loadVersion = version;

			// Registers the object with the loader before any field is read.
			SaveLoadManager.RegisterIPersistentDataObjectLoaded( this, m_loadVersion );

			// Only version 1 has a reader. Any other version throws.
			switch (m_loadVersion)
			{
				#region version conversion
				case 1:
					LoadVersion1( reader );
					break;
				#endregion
				default:
					{
						throw new Exception( "Invalid version number " + version + " passed into InstanceID." );
					}
			}
		}

		public virtual void LoadJson(JsonTextReader jsonReader)
		{
			// Registers with the current SaveVersion, not with a version taken from the JSON.
			SaveLoadManager.RegisterIPersistentDataObjectLoaded(this, SaveVersion);
		}

		void LoadVersion1( BinaryReader reader )
		{
			// reads user save data
			m_persistentInstanceID.m_guid = PersistentUtils.ReadGuid( reader );
			m_persistentInstanceID.UniqueIDString = PersistentUtils.ReadString( reader );
		}

		#endregion


		public bool IsFromPrefab
		{
			get { return m_isFromPrefab; }
			set
			{
				m_isFromPrefab = value;
				if (m_isFromPrefab)
				{
					// Setting the flag to true drops the current GUID from all three registries.
					RemoveFromInstanceIDObjectDictionaries();
				}
			}
		}

		#region InstanceID Functions

		public Guid Guid
		{
			get { return m_guid; }
			private set
			{
				// Removes whatever entry is stored under the old GUID before the new value is
				// applied.
				s_extantObjects.Remove( m_guid );
				m_guid = value;

				// sanity check
				if (m_guid == Guid.Empty)
				{
					SetUniqueID( string.Empty );
				}
				else
				{
					Guid g = m_guid;
					SetUniqueID( g.ToString() );
				}

				// Empty GUIDs and GUIDs already in the constant registry stay out of
				// s_extantObjects.
				if (m_guid == Guid.Empty || s_constantGuidObjects.ContainsKey( m_guid ))
					return;

				GameObject extantObject = null;
				if (s_extantObjects.TryGetValue( m_guid, out extantObject ))
				{
					// Unity's overloaded null check is true for destroyed objects, so a stale slot
					// is taken over here instead of counting as a clash.
					if (extantObject == null)
					{
						s_extantObjects[m_guid] = gameObject;
					}
					else if (extantObject != gameObject)
					{
						// Handles a clash with a different live object. For example, two copies
						// that both carry GUID A: the first one keeps A, and the second one gets a
						// new random GUID and is registered under that.
						m_guid = GenerateGuid();
						SetUniqueID( m_guid.ToString() );

						s_extantObjects.Add( m_guid, gameObject );
					}
				}
				else
				{
					s_extantObjects.Add( m_guid, gameObject );
				}
			}
		}

		public Guid GetUniqueID()
		{
			return Guid;
		}

		/// <summary>
		/// Editor menu action. It changes only the two strings through SetUniqueID and does not
		/// touch m_guid or the registries.
		/// </summary>
		[UnityEngine.ContextMenu( "Regenerate Guid" )]
		void RegenerateGuid()
		{
			SetUniqueID( GenerateGuid() );
		}

		Guid GenerateGuid()
		{
			return System.Guid.NewGuid();
		}

		bool DoesGuidBelongToCurrentScene( Guid guid )
		{
			return true;
		}

		public void SetUniqueID( Guid uniqueID )
		{
			SetUniqueID( uniqueID.ToString() );
		}

		public void SetUniqueID( string uniqueIDString )
		{
			// Keeps the serialized UniqueID and the persistent UniqueIDString identical. The Guid
			// itself is not changed here.
			this.UniqueID = uniqueIDString;
			this.UniqueIDString = uniqueIDString;
		}

		public string GetUniqueIDString()
		{
			// Returning the Guid.Empty string in place of an empty string lets callers pass the
			// result to new Guid without a format error.
			if (string.IsNullOrEmpty( this.UniqueIDString ))
			{
				Guid g = Guid.Empty;
				return g.ToString();
			}

			return this.UniqueIDString;
		}

		#endregion

		#region Unity Interface

		IEnumerator SetDirtyAfterOneFrame(InstanceID id)
		{
			yield return null;

			SetDirty( id );
		}

		protected override void OnyxValidate()
		{
		}

		[SerializeField]
		[HideInInspector]
		protected string UniqueID;

		/// <summary>
		/// When set, ValidateGUID registers the object in the constant registry under its stored
		/// string, and duplicate detection in EditorValidateGUID skips it.
		/// </summary>
		[HideInInspector]
		public bool IsGuidConstant;

		/// <summary>
		/// The last Unity instance ID seen in edit mode. 0 means the object has not been seen yet,
		/// and a changed value marks a copy.
		/// </summary>
		int m_unityInstanceID;
		bool m_isFromPrefab = false;

		protected override void InitializeDefaultValues()
		{
			base.InitializeDefaultValues();

			if (Application.isPlaying)
			{
				// Registration runs only in play mode, so edit-mode initialization never touches
				// the static registries.
				ValidateGUID();
			}
		}

        /// <summary>
        /// Edit-mode counterpart of ValidateGUID. It returns true only when a fresh GUID was
        /// generated and a delayed SetDirty was scheduled, and it does nothing in play mode.
        /// </summary>
        protected bool EditorValidateGUID()
		{
			if (!Application.isPlaying)
			{
				bool needUpdate = false;
                // starting with a new Instance; we don't have Guid or UniqueId
                if (m_unityInstanceID == 0)
                {
                    // An object that has no stored string gets a new GUID. An object that has one
                    // but an empty Guid rebuilds the Guid from the string.
                    if (string.IsNullOrEmpty(UniqueIDString))
                    {
                        this.Guid = GenerateGuid();
                        needUpdate = true;
                    }
                    else if (!DoesGuidBelongToCurrentScene(new Guid(UniqueIDString)))
                    {
                        // sometimes UniqueIDString is valid, but we should still generate a new one.
                        this.Guid = GenerateGuid();
                        needUpdate = true;
                    }
                    else if (this.Guid == Guid.Empty)
                    {
                        this.Guid = new Guid(this.UniqueIDString);
                    }
                    m_unityInstanceID = GetInstanceID();
                }
				// this is an implicitly new Object; the ID doesn't match 
                else if (m_unityInstanceID != GetInstanceID() && UnityObjectUtilities.IsNewThisSession( this ) && !IsGuidConstant)
                {
                    m_unityInstanceID = GetInstanceID();
                    Guid = GenerateGuid();
                    needUpdate = true;
                }
				// check if this guid belongs to the current scene.
                else if (!DoesGuidBelongToCurrentScene(new Guid(UniqueIDString)))
                {
                    m_unityInstanceID = GetInstanceID();
                    Guid = GenerateGuid();
                    needUpdate = true;
                }
				// just making sure the Guid matches UniqueIDString; otherwise use Guid
				else if (this.Guid == Guid.Empty)
                {
                    // Rebuilds the in-memory Guid from the stored string, which is needed after
                    // deserialization.
                    this.Guid = new Guid(this.UniqueIDString);
                }

				// this is in the case where GameObjects are duplicated. Unity will fire
				// OnValidate before it has had a chance to update Instance IDs; so we need a 
				// SetDirty after one frame.
				if (needUpdate)
				{
					StartCoroutine( SetDirtyAfterOneFrame( this ) );
				}

				return needUpdate;
			}

			return false;
		}


        protected override void OnyxEnable()
		{
			if (Application.isPlaying)
			{
				// Validation happens again on every enable, so a re-enabled object re-registers or
				// resolves a clash.
				ValidateGUID();
			}
		}

		public void Restored()
		{
			if (Application.isPlaying)
			{
				ValidateGUID();
			}
		}

		protected override void OnyxDestroy()
		{
			// Destroyed objects leave all three registries under their current GUID.
			RemoveFromInstanceIDObjectDictionaries();
		}

		public void RemoveFromInstanceIDObjectDictionaries()
		{
			// Removes keys by the current Guid without checking which object the entry points to.
			s_extantObjects.Remove(Guid);
			s_constantGuidObjects.Remove(Guid);
			s_specialGuidObjects.Remove(Guid);
		}

		public void ForceAssignGuid(Guid guid)
		{
			// Goes through the Guid setter, so a clash with another live object can still replace
			// the given GUID.
			Guid = guid;
		}

        public virtual void ValidateGUID()
		{
			if (!Application.isPlaying)
			{
				return;
			}

			// Constant GUIDs are registered only for objects that are not prefab-derived.
			// Prefab-derived ones skip registration.
			if (IsGuidConstant)
			{
				if (!m_isFromPrefab)
				{
					AssignConstantGUIDObjectGUID( this, new Guid( GetUniqueIDString() ) );
				}
			}
			else
			{
				// Prefab-derived objects are held at an empty identity. Any GUID or string they
				// carry is cleared.
				if (IsFromPrefab)
				{
					if (Guid != Guid.Empty || !string.IsNullOrEmpty( UniqueIDString ))
					{
						AssignEmptyGUID( this );
					}
				}
				else if (this.Guid == Guid.Empty && !string.IsNullOrEmpty( this.UniqueIDString ))
				{
					AssignGUID( this, new Guid( this.GetUniqueIDString() ) );
				}
				else if (this.Guid == Guid.Empty)
				{
					AssignNewGUID( this );
				}
				else
				{
					GameObject extantObject = null;
					// If the Guid is not in s_extantObjects, it is added here unless it is a constant ID.
					if (s_extantObjects.TryGetValue( Guid, out extantObject ))
					{
						// A destroyed holder is replaced. A different live holder forces a fresh
						// GUID for this object.
						if (extantObject == null)
						{
							s_extantObjects[Guid] = gameObject;
						}
						else if (extantObject != gameObject)
						{
							AssignNewGUID( this );
						}
					}
					else if (!s_constantGuidObjects.ContainsKey( Guid ))
					{
						s_extantObjects.Add( Guid, gameObject );
					}
				}
			}
		}

		#endregion

		#region Public Static Functions

		public static void AssignGUID( InstanceID instID, Guid guid )
		{
			// Skips the assignment when both the Guid and its string already match.
			if (instID.Guid != guid || instID.GetUniqueIDString() != guid.ToString())
			{
				instID.Guid = guid;
				SetDirty( instID );
			}
		}
		
		
		public static void AssignConstantGUIDObjectGUID( InstanceID instID, Guid guid )
		{
			GameObject extantObject = null;
			// The first live object to claim a constant GUID keeps it. A new object replaces the
			// entry only if the previous holder has been destroyed.
			if (!s_constantGuidObjects.TryGetValue( guid, out extantObject ))
			{
				s_constantGuidObjects.Add( guid, instID.gameObject );
			}
			else
			{
				if (extantObject == null)
				{
					s_constantGuidObjects[guid] = instID.gameObject;
				}
			}

			if (instID.Guid != guid || instID.GetUniqueIDString() != guid.ToString())
			{
				// The GUID is now in the constant registry, so the setter does not add it to
				// s_extantObjects or reassign it.
				instID.Guid = guid;
				SetDirty( instID );
			}
		}

		public static Guid AssignNewGUID( InstanceID instID )
		{
			// The setter may still register the GUID. It is returned so callers can learn the new
			// identity.
			Guid guid = instID.GenerateGuid();
			instID.Guid = guid;
			SetDirty( instID );

			return guid;
		}

		public static void AssignEmptyGUID( InstanceID instID )
		{
			// Clears the GUID, and through the setter both strings, only when something is set.
			if (instID.Guid != Guid.Empty || !string.IsNullOrEmpty( instID.GetUniqueIDString() ))
			{
				instID.Guid = Guid.Empty;
				SetDirty( instID );
			}
		}

		static void SetDirty(InstanceID instID)
		{
		}

		public static void ResetExtantList()
		{
			// Only the extant registry is cleared. Constant and special entries stay.
			s_extantObjects.Clear();
		}

		public static Guid GetObjectID( GameObject obj )
		{
			// Unity's bool conversion treats destroyed objects as missing, so they yield
			// Guid.Empty.
			if (!obj)
			{
				return Guid.Empty;
			}

			InstanceID instId = obj.GetComponent<InstanceID>();
			if (instId)
			{
				return instId.Guid;
			}

			return Guid.Empty;
		}
		public static Guid GetObjectID( Guid guid )
		{
			// Returns the current Guid of whatever object is registered under the given GUID, or
			// Guid.Empty if none is found.
			return GetObjectID( GetObjectByID( guid ) );
		}
		

		public static GameObject GetObjectByID(Guid id)
		{
			GameObject obj = null;
			// Search order is special, extant, constant. The first registry holding the key wins,
			// even if its object has been destroyed.
			if (s_specialGuidObjects.TryGetValue(id, out obj))
			{
				return obj;
			}
			if (s_extantObjects.TryGetValue(id, out obj))
			{
				return obj;
			}
			if (s_constantGuidObjects.TryGetValue(id, out obj))
			{
				return obj;
			}
			return null;
		}

		public static GameObject GetObjectByID(InstanceID p)
		{
			GameObject obj = null;
			if (s_specialGuidObjects.TryGetValue(p.Guid, out obj))
			{
				return obj;
			}
			if (s_extantObjects.TryGetValue(p.Guid, out obj))
			{
				return obj;
			}
			if (s_constantGuidObjects.TryGetValue(p.Guid, out obj))
			{
				return obj;
			}
			return null;
		}

		public static GameObject GetObjectByID(GameObject obj)
		{
			// Resolves the object's own Guid back through the registries. It returns null when the
			// object has no InstanceID or its GUID is not registered.
			InstanceID instId = obj.GetComponent<InstanceID>();
			if (instId == null)
			{
				return null;
			}
			GameObject foundObject = null;
			if (s_specialGuidObjects.TryGetValue(instId.Guid, out foundObject))
			{
				return foundObject;
			}
			if (s_extantObjects.TryGetValue(instId.Guid, out foundObject))
			{
				return foundObject;
			}
			if (s_constantGuidObjects.TryGetValue(instId.Guid, out foundObject))
			{
				return foundObject;
			}
			return null;
		}

		public static bool ObjectExists(Guid id)
		{
			GameObject obj = null;

			// The first registry holding the key decides the result. A destroyed entry there is
			// removed and false is returned, without looking in the later registries.
			if (s_specialGuidObjects.TryGetValue(id, out obj))
			{
				if (obj == null)
				{
					s_specialGuidObjects.Remove(id);
					return false;
				}

				return true;
			}

			if (s_extantObjects.TryGetValue(id, out obj))
			{
				if (obj == null)
				{
					s_extantObjects.Remove(id);
					return false;
				}

				return true;
			}

			if (s_constantGuidObjects.TryGetValue(id, out obj))
			{
				if (obj == null)
				{
					s_constantGuidObjects.Remove(id);
					return false;
				}

				return true;
			}

			return false;
		}

		public static IEnumerable<GameObject> GetAllObjects()
		{
			// Only the extant registry is listed. Constant and special objects are left out, and
			// destroyed objects can appear.
			return s_extantObjects.Values;
		}

		public static void AddSpecialObjectID(GameObject obj, Guid id)
		{
			// Overwrites any existing entry for the same id.
			s_specialGuidObjects[id] = obj;
		}
		public static void RemoveSpecialObjectID(Guid id)
		{
			s_specialGuidObjects.Remove(id);
		}
		#endregion
	}
}
