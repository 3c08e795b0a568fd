// DATAREFERENCE: This class is auto-generated. It references a GameData object, but can be configured
// to load/cache the GameData. Set SerializeGameData to "true" to serialize/cache the GameData
// Last auto-generated on 9/28/2019 12:02:40 PM

using UnityEngine;
using System;
using Onyx;

namespace Game.GameData
{
    /// <summary>
    /// Typed handle to a ShipDuelImageGameData record, loaded by ID on first use and cached. It
    /// falls back to ShipDuelImageGameData.Empty when the ID does not resolve.
    /// </summary>
    [System.Serializable]
    public class ShipDuelImageGameDataReference : GameDataReference
    {
        // Cached object
        private ShipDuelImageGameData m_data = null;
        
 
        #region CONSTRUCTORS
        /// <summary>
        /// Constructor
        /// </summary>
        public ShipDuelImageGameDataReference()
        {
            
        }
        #endregion // CONSTRUCTORS

        public override Guid[] GetDataTypes()
        {
            return s_dataTypeIDs;
        }

        protected override GameDataObject GetGameDataObject()
        {
            return Data;
        }

        public ShipDuelImageGameData Data
        {
            get
            {
                if (m_data != null) return m_data;
                AssignReference();
                return m_data;
            }
        }
        
        public override void AssignReference()
        {
            base.AssignReference();
            // The "as" cast yields null for both a missing ID and a record of another type; either
            // case takes the Empty fallback.
            m_data = ResourceManager.GetGameDataObject(ID) as ShipDuelImageGameData;
            if (m_data == null) {
                m_data = ShipDuelImageGameData.Empty;
                
                // Resetting the ID only in play mode preserves the editor link, and it lets
                // runtime callers detect the fallback through Guid.Empty.
                if (Application.isPlaying)
                    ID = Guid.Empty;
            }
        }
        
        /// <summary>
        /// m_data is non-null once AssignReference has run, so this access cannot dereference null.
        /// </summary>
        public ShipDuelImageComponent ShipDuelImageComponent
        {
            get
            {
                if (m_data != null)
                    return m_data.ShipDuelImageComponent;

                AssignReference();
                return m_data.ShipDuelImageComponent;
            }
        }

        /// <summary>
        /// An array of damage images
        /// </summary>
        public ShipDuelDamageImage[] Images
        {
            get
            {
                return ShipDuelImageComponent.Images;
            }
        }

        /// <summary>
        /// Matching Ship Type
        /// </summary>
        public ShipType ShipType
        {
            get
            {
                return ShipDuelImageComponent.ShipType;
            }
        }

        /// <summary>
        /// Must match ShipDuelImageGameData.DataTypeID. The array is static and shared by every
        /// image handle.
        /// </summary>
        private static Guid[] s_dataTypeIDs = new Guid[] {
            new Guid("7ff0e0a5-a6df-4e82-ba5f-27db9f0068bb"),
         };
    }
}
