// DATAREFERENCE: This class is auto-generated. It references a GameData object, but can be configured
// to load/cache the GameData. Set SerializeGameData to "true" to serialize/cache the GameData
// Last auto-generated on 12/12/2017 10:38:01 AM

using UnityEngine;
using System;
using Onyx;

namespace Game.GameData
{
    /// <summary>
    /// Typed handle to a ShipCrewPersonalityGameData record. It is loaded on first use, cached in
    /// m_data, and falls back to the shared Empty record when the ID does not resolve.
    /// </summary>
    [System.Serializable]
    public class ShipCrewPersonalityGameDataReference : GameDataReference
    {
        // Cached object
        private ShipCrewPersonalityGameData m_data = null;
        
 
        #region CONSTRUCTORS
        /// <summary>
        /// Constructor
        /// </summary>
        public ShipCrewPersonalityGameDataReference()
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
        /// After the first read this is never null; a failed lookup yields
        /// ShipCrewPersonalityGameData.Empty.
        /// </summary>
        public ShipCrewPersonalityGameData Data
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
            m_data = ResourceManager.GetGameDataObject(ID) as ShipCrewPersonalityGameData;
            if (m_data == null) {
                m_data = ShipCrewPersonalityGameData.Empty;
                
                // The ID is cleared only in play mode, so the authored link stays intact in the
                // editor. At runtime Guid.Empty marks the handle as unresolved.
                if (Application.isPlaying)
                    ID = Guid.Empty;
            }
        }
        
        /// <summary>
        /// m_data is non-null once AssignReference has run, so the access after it cannot hit null.
        /// </summary>
        public ShipCrewPersonalityComponent ShipCrewPersonalityComponent
        {
            get
            {
                if (m_data != null)
                    return m_data.ShipCrewPersonalityComponent;

                AssignReference();
                return m_data.ShipCrewPersonalityComponent;
            }
        }

        /// <summary>
        /// Display name for this trait. To get this text, first get from localization
        /// </summary>
        public System.Int32 DisplayName
        {
            // An integer localization key, not text; GetDisplayName returns the string.
            get
            {
                return ShipCrewPersonalityComponent.DisplayName;
            }
        }
        public System.String GetDisplayName()
        {
            return ShipCrewPersonalityComponent.GetDisplayName();
        }
        /// <summary>
        /// Same lookup, with a Gender passed through to the component.
        /// </summary>
        public System.String GetDisplayName(Gender gender)
        {
            return ShipCrewPersonalityComponent.GetDisplayName(gender);
        }

        /// <summary>
        /// Icon resource ID
        /// </summary>
        public System.String Icon
        {
            get
            {
                return ShipCrewPersonalityComponent.Icon;
            }
        }

        /// <summary>
        /// Prevents the player from targeting this crew when choosing dialogue events.
        /// </summary>
        public System.Boolean DisqualifyAsSpeaker
        {
            get
            {
                return ShipCrewPersonalityComponent.DisqualifyAsSpeaker;
            }
        }

        private static Guid[] s_dataTypeIDs = new Guid[] {
            new Guid("4ae4504a-78c7-4fa0-b5b4-c2575cc7c58d"),
         };
    }
}
