// DATAREFERENCE: This class is auto-generated. It references a GameData object, but can be configured
// to load/cache the GameData. Set SerializeGameData to "true" to serialize/cache the GameData
// Last auto-generated on 5/3/2019 10:45:54 AM

using UnityEngine;
using System;
using Onyx;

namespace Game.GameData
{
    /// <summary>
    /// Typed handle to a ShipDuelAmmoTypeGameData record, looked up by ID on first use and cached.
    /// It falls back to the shared Empty record rather than null.
    /// </summary>
    [System.Serializable]
    public class ShipDuelAmmoTypeGameDataReference : GameDataReference
    {
        // Cached object
        private ShipDuelAmmoTypeGameData m_data = null;
        
 
        #region CONSTRUCTORS
        /// <summary>
        /// Constructor
        /// </summary>
        public ShipDuelAmmoTypeGameDataReference()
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

        /// <summary>
        /// The first read triggers AssignReference. Afterwards m_data is the record or Empty, and
        /// no further lookup is made.
        /// </summary>
        public ShipDuelAmmoTypeGameData Data
        {
            get
            {
                if (m_data != null) return m_data;
                AssignReference();
                return m_data;
            }
        }
        
        /// <summary>
        /// The base class runs first. The "as" cast gives null for both a missing ID and a
        /// mismatched record type, and both take the Empty fallback.
        /// </summary>
        public override void AssignReference()
        {
            base.AssignReference();
            m_data = ResourceManager.GetGameDataObject(ID) as ShipDuelAmmoTypeGameData;
            if (m_data == null) {
                m_data = ShipDuelAmmoTypeGameData.Empty;
                
                // Clearing the ID only while playing keeps the designer's link in the editor,
                // while at runtime Guid.Empty marks the handle as unresolved.
                if (Application.isPlaying)
                    ID = Guid.Empty;
            }
        }
        
        /// <summary>
        /// The null check and load mirror Data. After AssignReference, m_data is non-null, so the
        /// return cannot dereference null.
        /// </summary>
        public ShipDuelAmmoTypeComponent ShipDuelAmmoTypeComponent
        {
            get
            {
                if (m_data != null)
                    return m_data.ShipDuelAmmoTypeComponent;

                AssignReference();
                return m_data.ShipDuelAmmoTypeComponent;
            }
        }

        /// <summary>
        /// Display name for this ammo type. To get this text, first get from localization
        /// </summary>
        public System.Int32 DisplayName
        {
            // An integer localization key; GetDisplayName yields the text.
            get
            {
                return ShipDuelAmmoTypeComponent.DisplayName;
            }
        }
        public System.String GetDisplayName()
        {
            return ShipDuelAmmoTypeComponent.GetDisplayName();
        }
        public System.String GetDisplayName(Gender gender)
        {
            return ShipDuelAmmoTypeComponent.GetDisplayName(gender);
        }

        /// <summary>
        /// Description key for this ammo type
        /// </summary>
        public System.Int32 Description
        {
            // Also a localization key; read GetDescription for the string.
            get
            {
                return ShipDuelAmmoTypeComponent.Description;
            }
        }
        public System.String GetDescription()
        {
            return ShipDuelAmmoTypeComponent.GetDescription();
        }
        public System.String GetDescription(Gender gender)
        {
            return ShipDuelAmmoTypeComponent.GetDescription(gender);
        }

        /// <summary>
        /// UI Icon resource ID
        /// </summary>
        public System.String Icon
        {
            get
            {
                return ShipDuelAmmoTypeComponent.Icon;
            }
        }

        /// <summary>
        /// Is this the duel standard ammo type
        /// </summary>
        public System.Boolean IsStandard
        {
            get
            {
                return ShipDuelAmmoTypeComponent.IsStandard;
            }
        }

        /// <summary>
        /// UI Order
        /// </summary>
        public System.Int32 UIOrder
        {
            get
            {
                return ShipDuelAmmoTypeComponent.UIOrder;
            }
        }

        /// <summary>
        /// The damage that this type does for each category. This overwrites the players
        /// </summary>
        public ShipDuelDamageTypeWeight[] DamageTypes
        {
            get
            {
                return ShipDuelAmmoTypeComponent.DamageTypes;
            }
        }

        /// <summary>
        /// The type GUID this handle accepts. One static array is shared across all instances and
        /// returned directly by GetDataTypes.
        /// </summary>
        private static Guid[] s_dataTypeIDs = new Guid[] {
            new Guid("ff33f09a-0d8c-42d4-a16d-facbcb890088"),
         };
    }
}
