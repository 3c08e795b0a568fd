/*
 * Holds global ship and crew settings read from one game data object through its
 * GlobalShipSettingsComponent: survival tables, repair rates, morale values, trait unlock
 * thresholds and slot placeholders. GlobalShipSettingsGameData offers two lazily built statics.
 * Empty is constructed on first use, and Instance is fetched as the first matching object from the
 * resource manager. AssignComponentLinks must run before the pass-through properties are read,
 * since each of them dereferences the component it sets. The reference class resolves an object by
 * ID and falls back to Empty, and it mirrors most of the pass-through properties.
 */
using Onyx;
using System;
using UnityEngine;

namespace Game.GameData
{
    /// <summary>
    /// Global data asset for ship settings that are contained in the LowResPrecache.
    /// </summary>
    public class GlobalShipSettingsGameData : GameDataObject
    {
        /// <summary>
        /// Parsed into the reference class's accepted type list, so both classes agree on a single
        /// type ID.
        /// </summary>
        public const string DataTypeID = "10e973fb-0f0f-461c-9c21-dd4b8f675350";
        public const string BundleName = "global";

        /// <summary>
        /// Built once on first read and kept for the rest of the run. InitEmptyGameDataObject is
        /// called right after construction, before the object is handed out.
        /// </summary>
        private static GlobalShipSettingsGameData s_empty;
        public static GlobalShipSettingsGameData Empty
        {
            get
            {
                if (s_empty == null)
                {
                    s_empty = new GlobalShipSettingsGameData();
                    s_empty.InitEmptyGameDataObject();
                }

                return s_empty;
            }
        }

        /// <summary>
        /// Sets the cached instance to null when the type is first initialized, so Instance
        /// performs a lookup on its first read.
        /// </summary>
        static GlobalShipSettingsGameData()
        {
            s_instance = null;
        }

        private static GlobalShipSettingsGameData s_instance;
        public static GlobalShipSettingsGameData Instance
        {
            get
            {
                if (s_instance == null)
                {
                    // Takes the first object of this type that the resource manager returns. If
                    // that is null, the field stays null and the lookup is tried again on the next
                    // read.
                    s_instance = ResourceManager.GetFirstGameDataObject<GlobalShipSettingsGameData>();
                }

                return s_instance;
            }
        }

        /// <summary>
        /// Set by AssignComponentLinks. Every pass-through property below dereferences it, so they
        /// are only usable after that method has run.
        /// </summary>
        public GlobalShipSettingsComponent GlobalShipSettingsComponent { get; private set; }

        public ShipCrewSurvivalState[] HungerSurvivalTable { get { return GlobalShipSettingsComponent.HungerSurvivalTable; } }
        public ShipCrewSurvivalState[] ThirstSurvivalTable { get { return GlobalShipSettingsComponent.ThirstSurvivalTable; } }
        public int BaseRepairUnitHeal { get { return GlobalShipSettingsComponent.BaseRepairUnitHeal; } }
        public float BaseRepairUnitUseRate { get { return GlobalShipSettingsComponent.BaseRepairUnitUseRate; } }

        /// <summary>
        /// Indexed by trait level: entry i holds the sailor tales needed for level i, which is how
        /// GetCrewTraitLevel and GetSailorTalesForTraitLevel read it.
        /// </summary>
        public ShipCrewLevelUpThreshold[] CrewTraitUnlockRequirements { get { return GlobalShipSettingsComponent.CrewTraitUnlockRequirements; } }
        public ShipSlotUpgradePair[] SlotPlaceholderItems { get { return GlobalShipSettingsComponent.SlotPlaceholderItems; } }
        public int MedicalSuppliesPerInjuryDay { get { return GlobalShipSettingsComponent.MedicalSuppliesPerInjuryDay; } }

        public GlossaryEntryGameData MoraleGlossaryEntry { get { return GlobalShipSettingsComponent.MoraleGlossaryEntry; } }
        public Guid MoraleGlossaryEntryID { get { return GlobalShipSettingsComponent.MoraleGlossaryEntryID; } }

        public GlossaryEntryGameData FoodGlossaryEntry { get { return GlobalShipSettingsComponent.FoodGlossaryEntry; } }
        public Guid FoodGlossaryEntryID { get { return GlobalShipSettingsComponent.FoodGlossaryEntryID; } }

        public GlossaryEntryGameData DrinkGlossaryEntry { get { return GlobalShipSettingsComponent.DrinkGlossaryEntry; } }
        public Guid DrinkGlossaryEntryID { get { return GlobalShipSettingsComponent.DrinkGlossaryEntryID; } }

        public int ShipDuelMoraleFleeInferior { get { return GlobalShipSettingsComponent.ShipDuelMoraleFleeInferior; } }
        public int ShipDuelMoraleFleeSuperior { get { return GlobalShipSettingsComponent.ShipDuelMoraleFleeSuperior; } }
        public int ShipDuelMoraleWinInferior { get { return GlobalShipSettingsComponent.ShipDuelMoraleWinInferior; } }
        public int ShipDuelMoraleWinSuperior { get { return GlobalShipSettingsComponent.ShipDuelMoraleWinSuperior; } }
        public ShipMoraleState[] MoraleStates { get { return GlobalShipSettingsComponent.MoraleStates; } }

        public int ShipLootCoinToMoraleRate { get { return GlobalShipSettingsComponent.ShipLootCoinToMoraleRate; } }

        public float NotEnoughCrewTravelSpeedMult { get { return GlobalShipSettingsComponent.NotEnoughCrewTravelSpeedMult; } }

        public ShipCaptainGameData PlayerCaptain { get { return GlobalShipSettingsComponent.PlayerCaptain; } }
        public Guid PlayerCaptainID { get { return GlobalShipSettingsComponent.PlayerCaptainID; } }

        public override void AssignComponentLinks()
        {
            base.AssignComponentLinks();

            // Looks up the attached component by type. If none is attached, the shared
            // GlobalShipSettingsComponent.Empty is used instead of the null lookup result.
            GlobalShipSettingsComponent = GetComponent(typeof(GlobalShipSettingsComponent)) as GlobalShipSettingsComponent;
            if (GlobalShipSettingsComponent == null)
            {
                GlobalShipSettingsComponent = GameData.GlobalShipSettingsComponent.Empty;
            }
        }
        /// <summary>
        /// Walks the thresholds from the highest level down and returns the first level whose
        /// requirement is met, so the highest reachable level wins. With thresholds 0, 10 and 25
        /// and 12 sailor tales, index 2 fails (12 &lt; 25) and index 1 passes, giving 1. An empty
        /// table, or a count below every threshold, returns 0.
        /// </summary>
        public int GetCrewTraitLevel(int sailorTales)
        {
            for(int i = CrewTraitUnlockRequirements.Length - 1; i >= 0; i--)
            {
                if(sailorTales >= CrewTraitUnlockRequirements[i].SailorTales)
                {
                    return i;
                }
            }

            return 0;
        }
        public int GetSailorTalesForTraitLevel(int traits)
        {
            // The level is passed through ClampInBounds on the table before indexing, and that
            // entry's SailorTales is returned.
            return CrewTraitUnlockRequirements[CrewTraitUnlockRequirements.ClampInBounds(traits)].SailorTales;
        }
        /// <summary>
        /// Count, None and Reserve get 0. Captain may reach the last table index, and every other
        /// job stops one below it. With five thresholds, a captain caps at 4 and other jobs cap at
        /// 3.
        /// </summary>
        public int GetMaxTraitLevel(ShipCrewJobType jobType)
        {
            switch (jobType)
            {
                case ShipCrewJobType.Count:
                case ShipCrewJobType.None:
                case ShipCrewJobType.Reserve:
                    return 0;
                case ShipCrewJobType.Captain:
                    return CrewTraitUnlockRequirements.Length - 1;
                default:
                    return CrewTraitUnlockRequirements.Length - 2;
            }
        }
        /// <summary>
        /// Linear scan that returns the upgrade of the first pair whose slot matches. Later pairs
        /// for the same slot are ignored, and null means no placeholder is set for that slot.
        /// </summary>
        public ShipUpgradeGameData GetPlaceholderItem(ShipUpgradeSlotType type)
        {
            ShipSlotUpgradePair[] placeholders = SlotPlaceholderItems;
            for(int i = 0; i < placeholders.Length; i++)
            {
                ShipSlotUpgradePair pair = placeholders[i];
                if(pair.Slot == type)
                {
                    return pair.Upgrade;
                }
            }
            return null;
        }
    }

    /// <summary>
    /// Reference by ID to a GlobalShipSettingsGameData, resolved lazily on first access and cached
    /// in m_data.
    /// </summary>
    [Serializable]
    public class GlobalShipSettingsGameDataReference : GameDataReference
    {
        private GlobalShipSettingsGameData m_data;

        /// <summary>
        /// Built from DataTypeID, so this reference accepts exactly the type declared by the data
        /// class.
        /// </summary>
        private static Guid[] s_dataTypeIDs = new Guid[1] { new Guid(GlobalShipSettingsGameData.DataTypeID) };
        public GlobalShipSettingsGameDataReference() : base()
        {
        }

        public override Guid[] GetDataTypes()
        {
            return s_dataTypeIDs;
        }

        /// <summary>
        /// Get the game data object associated with this reference.
        /// </summary>
        /// <returns></returns>
        protected override GameDataObject GetGameDataObject()
        {
            // Gives the base class the resolved object via Data, so it shares the same lazy lookup
            // and fallback.
            return Data;
        }

        public GlobalShipSettingsGameData Data
        {
            get
            {
                // if we already have our data here, return it rather than doing
                // the lookup from the resource manager.
                if (m_data != null)
                {
                    return m_data;
                }

                // if our data is not yet set, try and pull it from the resource
                // manager, the resource manager will return an empty object if
                // the ID doesn't

                AssignReference();

                // return the updated value
                return m_data;
            }
        }

        public override void AssignReference()
        {
            base.AssignReference();

            // The as cast turns both a missing ID and an object of another type into null, which
            // sends both cases to the Empty fallback.
            m_data = ResourceManager.GetGameDataObject(ID) as GlobalShipSettingsGameData;

            // if we couldn't find a data object based on our ID, use the empty data obj
            if (m_data == null)
            {
                // Unlike Instance, which can stay null, this path always leaves m_data set,
                // because Empty constructs its object on demand.
                m_data = GlobalShipSettingsGameData.Empty;

                // if we're in the editor and the object wasn't found, set ID to
                // empty guid so we get a consistent experience in the editor
                if (Application.isPlaying)
                {
                    // The ID is reset only while the game is playing. Outside play mode the
                    // unmatched ID is left in place.
                    ID = Guid.Empty;
                }
            }
        }

        #region Convience Accessors

        /// <summary>
        /// Goes through AssignReference on first read, so the accessors below work without Data
        /// having been read first.
        /// </summary>
        public GlobalShipSettingsComponent GlobalShipSettingsComponent
        {
            get
            {
                // if our data is valid, use it
                // otherwise assign a new reference
                if (m_data != null)
                {
                    return m_data.GlobalShipSettingsComponent;
                }

                AssignReference();
                // m_data is set once AssignReference returns, and the component returned is
                // whatever that object's AssignComponentLinks assigned.
                return m_data.GlobalShipSettingsComponent;
            }
        }
        /// <summary>
        /// These mirror the data class's properties. Its methods, such as GetCrewTraitLevel and
        /// GetPlaceholderItem, are not mirrored and must be called through Data.
        /// </summary>
        public ShipCrewSurvivalState[] HungerSurvivalTable { get { return GlobalShipSettingsComponent.HungerSurvivalTable; } }
        public ShipCrewSurvivalState[] ThirstSurvivalTable { get { return GlobalShipSettingsComponent.ThirstSurvivalTable; } }
        public int BaseRepairUnitHeal { get { return GlobalShipSettingsComponent.BaseRepairUnitHeal; } }
        public float BaseRepairUnitUseRate { get { return GlobalShipSettingsComponent.BaseRepairUnitUseRate; } }

        public ShipCrewLevelUpThreshold[] CrewTraitUnlockRequirements { get { return GlobalShipSettingsComponent.CrewTraitUnlockRequirements; } }
        public ShipSlotUpgradePair[] SlotPlaceholderItems { get { return GlobalShipSettingsComponent.SlotPlaceholderItems; } }
        public int MedicalSuppliesPerInjuryDay { get { return GlobalShipSettingsComponent.MedicalSuppliesPerInjuryDay; } }

        public GlossaryEntryGameData MoraleGlossaryEntry { get { return GlobalShipSettingsComponent.MoraleGlossaryEntry; } }
        public Guid MoraleGlossaryEntryID { get { return GlobalShipSettingsComponent.MoraleGlossaryEntryID; } }

        public GlossaryEntryGameData FoodGlossaryEntry { get { return GlobalShipSettingsComponent.FoodGlossaryEntry; } }
        public Guid FoodGlossaryEntryID { get { return GlobalShipSettingsComponent.FoodGlossaryEntryID; } }

        public GlossaryEntryGameData DrinkGlossaryEntry { get { return GlobalShipSettingsComponent.DrinkGlossaryEntry; } }
        public Guid DrinkGlossaryEntryID { get { return GlobalShipSettingsComponent.DrinkGlossaryEntryID; } }

        public int ShipDuelMoraleFleeInferior { get { return GlobalShipSettingsComponent.ShipDuelMoraleFleeInferior; } }
        public int ShipDuelMoraleFleeSuperior { get { return GlobalShipSettingsComponent.ShipDuelMoraleFleeSuperior; } }
        public int ShipDuelMoraleWinInferior { get { return GlobalShipSettingsComponent.ShipDuelMoraleWinInferior; } }
        public int ShipDuelMoraleWinSuperior { get { return GlobalShipSettingsComponent.ShipDuelMoraleWinSuperior; } }
        public ShipMoraleState[] MoraleStates { get { return GlobalShipSettingsComponent.MoraleStates; } }

        public int ShipLootCoinToMoraleRate { get { return GlobalShipSettingsComponent.ShipLootCoinToMoraleRate; } }

        public float NotEnoughCrewTravelSpeedMult { get { return GlobalShipSettingsComponent.NotEnoughCrewTravelSpeedMult; } }

        /// <summary>
        /// The captain object and its ID, read from the resolved component on each access like the
        /// other pairs.
        /// </summary>
        public ShipCaptainGameData PlayerCaptain { get { return GlobalShipSettingsComponent.PlayerCaptain; } }
        public Guid PlayerCaptainID { get { return GlobalShipSettingsComponent.PlayerCaptainID; } }
        #endregion
    }
}
