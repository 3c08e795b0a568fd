// DATAREFERENCE: This class is auto-generated. It references a GameData object, but can be configured
// to load/cache the GameData. Set SerializeGameData to "true" to serialize/cache the GameData
// Last auto-generated on 8/30/2017 4:27:24 PM

using UnityEngine;
using System;
using System.Collections.Generic;
using Onyx;

namespace Game.GameData
{
    /// <summary>
    /// Typed handle to a ShipCrewMemberData record keyed by the inherited ID. The record is looked
    /// up on first use and cached in m_data, and every property below reads through that cache.
    /// </summary>
    [System.Serializable]
    public class ShipCrewMemberDataReference : GameDataReference
    {
        // Cached object
        private ShipCrewMemberData m_data = null;
        
 
        #region CONSTRUCTORS
        /// <summary>
        /// Constructor
        /// </summary>
        public ShipCrewMemberDataReference()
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
        /// Never returns null. The first read runs AssignReference, which leaves m_data as either
        /// the found record or the shared Empty instance. Later reads return the cached object
        /// without another lookup.
        /// </summary>
        public ShipCrewMemberData Data
        {
            get
            {
                if (m_data != null) return m_data;
                AssignReference();
                return m_data;
            }
        }
        
        /// <summary>
        /// The base class runs first, then the lookup. The "as" cast yields null both for an ID
        /// that does not resolve and for a record of another type, and both cases fall back to
        /// Empty.
        /// </summary>
        public override void AssignReference()
        {
            base.AssignReference();
            m_data = ResourceManager.GetGameDataObject(ID) as ShipCrewMemberData;
            if (m_data == null) {
                m_data = ShipCrewMemberData.Empty;
                
                // In play mode a failed link is cleared to Guid.Empty, so callers can test the ID
                // to tell a real record from the Empty fallback. In the editor the authored ID is
                // kept.
                if (Application.isPlaying)
                    ID = Guid.Empty;
            }
        }
        
        /// <summary>
        /// Repeats the lazy load from Data instead of calling it. Once AssignReference has run,
        /// m_data is non-null, so the second access cannot dereference null.
        /// </summary>
        public ShipCrewMemberDataComponent ShipCrewMemberDataComponent
        {
            get
            {
                if (m_data != null)
                    return m_data.ShipCrewMemberDataComponent;

                AssignReference();
                return m_data.ShipCrewMemberDataComponent;
            }
        }
        
        public ItemComponent ItemComponent
        {
            get
            {
                if (m_data != null)
                    return m_data.ItemComponent;

                AssignReference();
                return m_data.ItemComponent;
            }
        }

        /// <summary>
        /// Prefab for this crew
        /// </summary>
        public System.String CrewPrefab
        {
            // Like every forwarding property below, this reads through
            // ShipCrewMemberDataComponent, so the first property read on a fresh handle triggers
            // the lookup.
            get
            {
                return ShipCrewMemberDataComponent.CrewPrefab;
            }
        }

        /// <summary>
        /// Default stats for crew
        /// </summary>
        public CharacterStatsGameData CharacterStats
        {
            get
            {
                return ShipCrewMemberDataComponent.CharacterStats;
            }
        }
        
        /// <summary>
        /// Default stats for crew
        /// </summary>
        public System.Guid CharacterStatsID
        {
            get
            {
                return ShipCrewMemberDataComponent.CharacterStatsID;
            }
        }

        /// <summary>
        /// Cost to immediately recruit this crew
        /// </summary>
        public System.Int32 HireCost
        {
            get
            {
                return ShipCrewMemberDataComponent.HireCost;
            }
        }

        /// <summary>
        /// Wage for this crew
        /// </summary>
        public System.Int32 BaseWage
        {
            get
            {
                return ShipCrewMemberDataComponent.BaseWage;
            }
        }

        /// <summary>
        /// How much food is needed to feed?
        /// </summary>
        public System.Int32 BaseFood
        {
            get
            {
                return ShipCrewMemberDataComponent.BaseFood;
            }
        }

        /// <summary>
        /// How much drink is needed to feed?
        /// </summary>
        public System.Int32 BaseDrink
        {
            get
            {
                return ShipCrewMemberDataComponent.BaseDrink;
            }
        }

        /// <summary>
        /// Artificially change this crew members story tale probability. Set to zero for no change
        /// </summary>
        public System.Int32 OverrideSailorTales
        {
            get
            {
                return ShipCrewMemberDataComponent.OverrideSailorTales;
            }
        }

        /// <summary>
        /// Default traits for this crew
        /// </summary>
        public ShipCrewJobTraitStructure[] DefaultTraits
        {
            get
            {
                return ShipCrewMemberDataComponent.DefaultTraits;
            }
        }

        /// <summary>
        /// List of possible personalities and their weights
        /// </summary>
        public List<ShipCrewPersonalityGameData> Personality
        {
            get
            {
                return ShipCrewMemberDataComponent.Personality;
            }
        }

        /// <summary>
        /// Default portrait for this crew. Can be overridden by crew trait
        /// </summary>
        public System.String Portrait
        {
            get
            {
                return ShipCrewMemberDataComponent.Portrait;
            }
        }

        /// <summary>
        /// The type GUID this handle accepts, returned by GetDataTypes. The same array instance is
        /// shared by every handle of this type, so changing an element changes it for all of them.
        /// </summary>
        private static Guid[] s_dataTypeIDs = new Guid[] {
            new Guid("f79da832-1b78-4847-8fea-f83c43c2f206"),
         };
    }
}
