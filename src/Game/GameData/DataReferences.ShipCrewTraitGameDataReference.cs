// DATAREFERENCE: This class is auto-generated. It references a GameData object, but can be configured
// to load/cache the GameData. Set SerializeGameData to "true" to serialize/cache the GameData
// Last auto-generated on 3/23/2018 2:45:38 PM

using UnityEngine;
using System;
using Onyx;

namespace Game.GameData
{
    /// <summary>
    /// Typed handle to a ShipCrewTraitGameData record, resolved from ID on first access and cached.
    /// Every property below forwards to ShipCrewTraitComponent.
    /// </summary>
    [System.Serializable]
    public class ShipCrewTraitGameDataReference : GameDataReference
    {
        // Cached object
        private ShipCrewTraitGameData m_data = null;
        
 
        #region CONSTRUCTORS
        /// <summary>
        /// Constructor
        /// </summary>
        public ShipCrewTraitGameDataReference()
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
        /// Never null after the first read; an unresolved or wrongly typed ID yields the shared
        /// ShipCrewTraitGameData.Empty.
        /// </summary>
        public ShipCrewTraitGameData Data
        {
            get
            {
                if (m_data != null) return m_data;
                AssignReference();
                return m_data;
            }
        }
        
        /// <summary>
        /// The base class runs before the lookup. The "as" cast turns both a missing record and a
        /// record of another type into null, and both are handled by the Empty fallback below.
        /// </summary>
        public override void AssignReference()
        {
            base.AssignReference();
            m_data = ResourceManager.GetGameDataObject(ID) as ShipCrewTraitGameData;
            if (m_data == null) {
                m_data = ShipCrewTraitGameData.Empty;
                
                // Only at runtime is the ID reset to Guid.Empty, which lets callers detect the
                // fallback by its ID. Editor sessions keep the authored ID.
                if (Application.isPlaying)
                    ID = Guid.Empty;
            }
        }
        
        /// <summary>
        /// The load is repeated here rather than going through Data. After AssignReference, m_data
        /// always holds either the record or Empty.
        /// </summary>
        public ShipCrewTraitComponent ShipCrewTraitComponent
        {
            get
            {
                if (m_data != null)
                    return m_data.ShipCrewTraitComponent;

                AssignReference();
                return m_data.ShipCrewTraitComponent;
            }
        }

        /// <summary>
        /// Display name for this trait
        /// </summary>
        public System.Int32 TraitName
        {
            // A localization key; use GetTraitName, or its Gender overload, for the displayed
            // string.
            get
            {
                return ShipCrewTraitComponent.TraitName;
            }
        }
        public System.String GetTraitName()
        {
            return ShipCrewTraitComponent.GetTraitName();
        }
        public System.String GetTraitName(Gender gender)
        {
            return ShipCrewTraitComponent.GetTraitName(gender);
        }

        /// <summary>
        /// Power rank of this trait
        /// </summary>
        public System.Int32 Rank
        {
            get
            {
                return ShipCrewTraitComponent.Rank;
            }
        }

        /// <summary>
        /// What is the multiplier applied to the specified skill for each member at level 1?
        /// </summary>
        public System.Single CrewAttributeMultiplier
        {
            get
            {
                return ShipCrewTraitComponent.CrewAttributeMultiplier;
            }
        }

        /// <summary>
        /// Bonus advantage awarded to the captain
        /// </summary>
        public System.Int32 CaptainAdvantageBonus
        {
            get
            {
                return ShipCrewTraitComponent.CaptainAdvantageBonus;
            }
        }

        /// <summary>
        /// If this agent is captain, # of tiles he can move per turn
        /// </summary>
        public System.Int32 CaptainActions
        {
            get
            {
                return ShipCrewTraitComponent.CaptainActions;
            }
        }

        /// <summary>
        /// Amount of HP healed each turn
        /// </summary>
        public System.Single SurgeonHealAmount
        {
            get
            {
                return ShipCrewTraitComponent.SurgeonHealAmount;
            }
        }

        /// <summary>
        /// Multiplier increasing the healing rate of injuries
        /// </summary>
        public System.Single SurgeonRecoveryRateMultiplier
        {
            get
            {
                return ShipCrewTraitComponent.SurgeonRecoveryRateMultiplier;
            }
        }

        /// <summary>
        /// What is the change to add a cannoneer event to the weighted pool each turn. This is multiplied by the number in the crew.
        /// </summary>
        public System.Single CannoneerEventChance
        {
            // If the chance is scaled by crew count as its summary states, a value of 0.05 with
            // four crew members gives 0.2 per turn.
            get
            {
                return ShipCrewTraitComponent.CannoneerEventChance;
            }
        }

        /// <summary>
        /// Multiply the weight for future boatswain events in the event pool
        /// </summary>
        public System.Single BoatswainEventRateMultiplier
        {
            get
            {
                return ShipCrewTraitComponent.BoatswainEventRateMultiplier;
            }
        }

        /// <summary>
        /// What multiplier should apply to the amount of food each tile? This is a multiplier on the serving size of food.
        /// </summary>
        public System.Single CookFoodConsumedMultiplier
        {
            get
            {
                return ShipCrewTraitComponent.CookFoodConsumedMultiplier;
            }
        }

        /// <summary>
        /// Multiplier on the travel speed rate of this ship
        /// </summary>
        public System.Single NavigatorTravelSpeedMult
        {
            get
            {
                return ShipCrewTraitComponent.NavigatorTravelSpeedMult;
            }
        }

        /// <summary>
        /// Icon resource ID
        /// </summary>
        public System.String Icon
        {
            get
            {
                return ShipCrewTraitComponent.Icon;
            }
        }

        /// <summary>
        /// Icon associated with this captain action
        /// </summary>
        public System.String CaptainIcon
        {
            get
            {
                return ShipCrewTraitComponent.CaptainIcon;
            }
        }

        /// <summary>
        /// The type GUID returned by GetDataTypes. This static array is shared by every trait
        /// handle, so altering it affects all of them.
        /// </summary>
        private static Guid[] s_dataTypeIDs = new Guid[] {
            new Guid("3b9bcda2-5535-4918-bb88-2f347c03f2f7"),
         };
    }
}
