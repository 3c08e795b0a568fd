using UnityEngine;
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Game;

namespace Onyx
{
    /// <summary>
    /// OnyxObject is the root OnyxObject in the Onyx object hierarchy.
    /// The OnyxObject will automatically register itself with the manager, but
    /// there are several static methods for looking it up.
    /// </summary>
    [System.Serializable]
    public class OnyxObject : IPersistentData, IUniqueID
    {
        public readonly static System.Guid TypeID = new System.Guid("cb3ccdfa-fe8f-4947-8fff-e6bc05b34a1d");
        static Dictionary<System.Guid, WeakReference> s_allObjects = new Dictionary<System.Guid, WeakReference>();

        public const int SaveVersion = 1;

        /// <summary>
        /// Creates the object with a new unique ID and registers it.
        /// </summary>
        public OnyxObject()
        {
            UniqueID = System.Guid.NewGuid();
            // Add throws on a duplicate key; a fresh Guid makes that practically impossible here.
            lock (s_allObjects) s_allObjects.Add(UniqueID, new WeakReference(this));
            IncrementOnyxBehaviorCount();
        }
        
        static Dictionary<Type, int> s_allObjectTypeCounts = new Dictionary<Type, int>();

        /*
         *  IPersistentDataImplementation
         */
        public virtual System.Guid GetTypeID() { return OnyxObject.TypeID; }

        //Return the save version that you're using
        public virtual int GetSaveVersion() { return OnyxObject.SaveVersion; }
        
        [System.Serializable]
        private class PersistentData {
            /// <summary>
            /// The ID is left out of serializer output and is saved only through Save.
            /// </summary>
            [System.NonSerialized] public System.Guid UniqueID = new System.Guid("00000000-0000-0000-0000-000000000000");
        }

        private System.Guid UniqueID
        {
            get {
                return m_persistentOnyxObject.UniqueID;
            }
            set {
                m_persistentOnyxObject.UniqueID = value;
            }
        }

        [UnityEngine.HideInInspector]
        private PersistentData m_persistentOnyxObject = new PersistentData();    
    
        // Override this with whatever actions need to be taken right before a save happens
        public virtual void PreSave() {}

        // Override this if you want any code to run after a game load
        public virtual void PostLoad() { }
        
        // You can optionally override this to allow saving to be skipped for an instance
        // or class of instances
        public virtual bool ShouldSave()
        {
            return true;   
        }
        
        //
        // Saving and loading code.  This is using a binary writer/reader.
        // Be sure to advance this number and correctly implement your backwards
        // compatibility for each new save version.
        //
                
        public virtual void Save(System.IO.BinaryWriter writer) {
            // LoadVersion1 reads back exactly this one Guid, so the layout written here must stay
            // the same for version 1.
            PersistentUtils.WriteGuid(writer, m_persistentOnyxObject.UniqueID);   
        }

        public virtual void SaveJson(System.Text.StringBuilder writer)
        {
        }
        
        public virtual void Load(System.IO.BinaryReader reader, int version) {
            // Registration happens before the version check, so an object is registered even when
            // its version then throws.
            SaveLoadManager.RegisterIPersistentDataObjectLoaded(this, version);
            switch (version)
            {
                case 1:
                    LoadVersion1(reader); break;
                default:
                    throw new Exception("Invalid version number " + version.ToString() + " passed into OnyxObject.");
            }
            
            
        }

        private void LoadVersion1(BinaryReader reader)
        {
            ChangeUniqueID(PersistentUtils.ReadGuid(reader));
        }

        public virtual void LoadJson(Newtonsoft.Json.JsonTextReader jsonReader) {}
        
        ~OnyxObject()
        {
            if (m_persistentOnyxObject != null)
            {
                WeakReference value = null;
                // The entry is removed only if it points at this object or at nothing, because
                // ChangeUniqueID may have handed this ID to a newer object whose entry must stay.
                lock (s_allObjects)
                {
                    if (s_allObjects.TryGetValue(UniqueID, out value) && value != null && (value.Target == null || value.Target == this))
                    {
                        s_allObjects.Remove(UniqueID);
                    }
                }
            }
            DecrementOnyxBehaviorCount();
        }

        // This is only used for game saving and loading
        public void ChangeUniqueID(System.Guid id)
        {
            // The old entry is dropped first so the object is no longer found under the ID it was
            // given at construction.
            lock (s_allObjects)
            {
                s_allObjects.Remove(UniqueID);
                UniqueID = id;
                // The indexer replaces any entry already under this ID, so a loaded object takes over
                // the lookup from whatever held it before.
                s_allObjects[id] = new WeakReference(this);
            }
        }

        public static void ClearInstanceList()
        {
            // Objects still alive afterwards can't be found until ChangeUniqueID registers them
            // again.
            lock (s_allObjects) s_allObjects.Clear();
        }

        public static OnyxObject FindObjectByID(System.Guid id)
        {
            WeakReference value;
            lock (s_allObjects)
            {
                if (s_allObjects.TryGetValue(id, out value)) 
                    return value == null ? null : value.Target as OnyxObject;
                else return null;
            }
        }

        public bool IsUniqueID(System.Guid id)
        {
            return this.UniqueID == id;
        }
        
        public System.Guid GetUniqueID()
        {
            return UniqueID;
        }

        private void DecrementOnyxBehaviorCount()
        {
        }

        private void IncrementOnyxBehaviorCount()
        {
        }

        public static string GetCountDebug()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("-- OnyxObject Type Count --");

            foreach (var elt in s_allObjectTypeCounts.OrderByDescending(i => i.Value))
            {
                if(elt.Value > 0)
                {
                    sb.AppendLine(elt.Key.ToString() + " Count: " + elt.Value);
                }
            }
            
            return sb.ToString();
        }
    
    }
}
