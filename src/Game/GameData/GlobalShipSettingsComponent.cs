/*
 * Holds the game-wide ship numbers: crew hunger and thirst survival tables, repair rates, crew
 * trait unlock thresholds, slot placeholder items, duel morale changes, morale states, and links
 * to glossary entries and the player captain. Parse fills the values from one JSON object.
 * UpdateReferences then turns the stored Guid IDs into record objects and passes the same provider
 * down to every array element. Parse must run before UpdateReferences, because Parse calls
 * InitEmptyComponent, which gives each array a non-null value for the loops to walk. An ID that
 * resolves to nothing becomes the matching type's shared Empty record, so readers need no null
 * check.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using OEIFormats.FlowCharts;
using Onyx;
using UnityEngine;

namespace Game.GameData
{
    /// <summary>
    /// Parsed part of a GlobalShipSettings record: the values its record and references read.
    /// </summary>
    public class GlobalShipSettingsComponent : GameDataComponent
    {
        /// <summary>
        /// Lazily built shared instance; once it exists, every caller of Empty gets this same
        /// object.
        /// </summary>
        private static GlobalShipSettingsComponent s_empty;
        /// <summary>
        /// Blank settings for callers with no parsed record. Its arrays are empty and its
        /// references are Empty records. Its numbers and IDs stay at their defaults (0, 0f,
        /// Guid.Empty), because InitEmptyComponent sets only the arrays and references.
        /// </summary>
        public static GlobalShipSettingsComponent Empty
        {
            get
            {
                if (s_empty == null)
                {
                    s_empty = new GlobalShipSettingsComponent();
                    s_empty.InitEmptyComponent();
                }
                return s_empty;
            }
        }

        public GlobalShipSettingsComponent()
        {
        }

        public ShipCrewSurvivalState[] HungerSurvivalTable { get; private set; }
        public ShipCrewSurvivalState[] ThirstSurvivalTable { get; private set; }
        public int BaseRepairUnitHeal { get; private set; }
        public float BaseRepairUnitUseRate { get; private set; }
        public ShipCrewLevelUpThreshold[] CrewTraitUnlockRequirements { get; private set; }
        public ShipSlotUpgradePair[] SlotPlaceholderItems { get; private set; }
        public int MedicalSuppliesPerInjuryDay { get; private set; }
        public GlossaryEntryGameData MoraleGlossaryEntry { get; private set; }
        /// <summary>
        /// Read from JSON by Parse and used by UpdateReferences to look up MoraleGlossaryEntry;
        /// left at Guid.Empty when the data has no such property.
        /// </summary>
        public Guid MoraleGlossaryEntryID { get; private set; }
        public GlossaryEntryGameData FoodGlossaryEntry { get; private set; }
        public Guid FoodGlossaryEntryID { get; private set; }
        public GlossaryEntryGameData DrinkGlossaryEntry { get; private set; }
        public Guid DrinkGlossaryEntryID { get; private set; }
        public int ShipDuelMoraleFleeInferior { get; private set; }
        public int ShipDuelMoraleFleeSuperior { get; private set; }
        public int ShipDuelMoraleWinInferior { get; private set; }
        public int ShipDuelMoraleWinSuperior { get; private set; }
        public ShipMoraleState[] MoraleStates { get; private set; }
        public int ShipLootCoinToMoraleRate { get; private set; }
        public float NotEnoughCrewTravelSpeedMult { get; private set; }
        public ShipCaptainGameData PlayerCaptain { get; private set; }
        public Guid PlayerCaptainID { get; private set; }

        public override void UpdateReferences(IGameDataProvider gameDataManager)
        {
            // Each element resolves its own references with the same provider. The loop needs a
            // non-null array, which InitEmptyComponent or Parse supplies; a zero-length array just
            // skips it.
            for (int i = 0; i < HungerSurvivalTable.Length; ++i)
            {
                HungerSurvivalTable[i].UpdateReferences(gameDataManager);
            }
            for (int i = 0; i < ThirstSurvivalTable.Length; ++i)
            {
                ThirstSurvivalTable[i].UpdateReferences(gameDataManager);
            }
            for (int i = 0; i < CrewTraitUnlockRequirements.Length; ++i)
            {
                CrewTraitUnlockRequirements[i].UpdateReferences(gameDataManager);
            }
            for (int i = 0; i < SlotPlaceholderItems.Length; ++i)
            {
                SlotPlaceholderItems[i].UpdateReferences(gameDataManager);
            }
            // `as` yields null both when the ID has no record and when the record is another type.
            // Both cases fall back to the shared empty glossary entry.
            MoraleGlossaryEntry = gameDataManager.GetGameDataObject(MoraleGlossaryEntryID) as GlossaryEntryGameData;
            if (MoraleGlossaryEntry == null)
            {
                MoraleGlossaryEntry = Game.GameData.GlossaryEntryGameData.Empty;
            }
            FoodGlossaryEntry = gameDataManager.GetGameDataObject(FoodGlossaryEntryID) as GlossaryEntryGameData;
            if (FoodGlossaryEntry == null)
            {
                FoodGlossaryEntry = Game.GameData.GlossaryEntryGameData.Empty;
            }
            DrinkGlossaryEntry = gameDataManager.GetGameDataObject(DrinkGlossaryEntryID) as GlossaryEntryGameData;
            if (DrinkGlossaryEntry == null)
            {
                DrinkGlossaryEntry = Game.GameData.GlossaryEntryGameData.Empty;
            }
            for (int i = 0; i < MoraleStates.Length; ++i)
            {
                MoraleStates[i].UpdateReferences(gameDataManager);
            }
            // Same fallback for the captain: a missing or wrongly typed record becomes
            // ShipCaptainGameData.Empty.
            PlayerCaptain = gameDataManager.GetGameDataObject(PlayerCaptainID) as ShipCaptainGameData;
            if (PlayerCaptain == null)
            {
                PlayerCaptain = Game.GameData.ShipCaptainGameData.Empty;
            }
        }

        /// <summary>
        /// Resets only arrays and references; the zero-length arrays let the UpdateReferences loops
        /// run without null checks. Ints, floats and Guid IDs are not touched, so on a reused
        /// instance they keep their earlier values until the data supplies new ones.
        /// </summary>
        protected override void InitEmptyComponent()
        {
            HungerSurvivalTable = new ShipCrewSurvivalState[0];
            ThirstSurvivalTable = new ShipCrewSurvivalState[0];
            CrewTraitUnlockRequirements = new ShipCrewLevelUpThreshold[0];
            SlotPlaceholderItems = new ShipSlotUpgradePair[0];
            MoraleGlossaryEntry = Game.GameData.GlossaryEntryGameData.Empty;
            FoodGlossaryEntry = Game.GameData.GlossaryEntryGameData.Empty;
            DrinkGlossaryEntry = Game.GameData.GlossaryEntryGameData.Empty;
            MoraleStates = new ShipMoraleState[0];
            PlayerCaptain = Game.GameData.ShipCaptainGameData.Empty;
        }

        public override void Parse(JsonTextReader jsonReader)
        {
            // Values the data leaves out read as the empty record's.
            InitEmptyComponent();
            // Reads token by token. Each handled property must consume its whole value, so that
            // the next EndObject reached at this level closes this component's own object.
            while (jsonReader.Read())
            {
                if (jsonReader.TokenType == JsonToken.PropertyName)
                {
                    // Names are matched exactly and case-sensitively; a property spelled any other
                    // way falls to the discard branch.
                    string propertyName = jsonReader.Value as string;
                    if (propertyName.Equals("HungerSurvivalTable"))
                    {
                        HungerSurvivalTable = GameDataObject.ParseArray<ShipCrewSurvivalState>(jsonReader);
                    }
                    else if (propertyName.Equals("ThirstSurvivalTable"))
                    {
                        ThirstSurvivalTable = GameDataObject.ParseArray<ShipCrewSurvivalState>(jsonReader);
                    }
                    else if (propertyName.Equals("BaseRepairUnitHeal"))
                    {
                        // ReadAsInt32 returns a nullable int, and .Value throws
                        // InvalidOperationException when the JSON value is null, so a null here
                        // aborts the parse.
                        BaseRepairUnitHeal = jsonReader.ReadAsInt32().Value;
                    }
                    else if (propertyName.Equals("BaseRepairUnitUseRate"))
                    {
                        // The number is read as decimal, then narrowed to float; for example, 0.25
                        // reads as 0.25m and is stored as 0.25f.
                        BaseRepairUnitUseRate = (float)jsonReader.ReadAsDecimal().Value;
                    }
                    else if (propertyName.Equals("CrewTraitUnlockRequirements"))
                    {
                        CrewTraitUnlockRequirements = GameDataObject.ParseArray<ShipCrewLevelUpThreshold>(jsonReader);
                    }
                    else if (propertyName.Equals("SlotPlaceholderItems"))
                    {
                        SlotPlaceholderItems = GameDataObject.ParseArray<ShipSlotUpgradePair>(jsonReader);
                    }
                    else if (propertyName.Equals("MedicalSuppliesPerInjuryDay"))
                    {
                        MedicalSuppliesPerInjuryDay = jsonReader.ReadAsInt32().Value;
                    }
                    else if (propertyName.Equals("MoraleGlossaryEntryID"))
                    {
                        // new Guid throws on a null or malformed string, so each ID property must
                        // hold valid GUID text.
                        MoraleGlossaryEntryID = new Guid(jsonReader.ReadAsString());
                    }
                    else if (propertyName.Equals("FoodGlossaryEntryID"))
                    {
                        FoodGlossaryEntryID = new Guid(jsonReader.ReadAsString());
                    }
                    else if (propertyName.Equals("DrinkGlossaryEntryID"))
                    {
                        DrinkGlossaryEntryID = new Guid(jsonReader.ReadAsString());
                    }
                    else if (propertyName.Equals("ShipDuelMoraleFleeInferior"))
                    {
                        ShipDuelMoraleFleeInferior = jsonReader.ReadAsInt32().Value;
                    }
                    else if (propertyName.Equals("ShipDuelMoraleFleeSuperior"))
                    {
                        ShipDuelMoraleFleeSuperior = jsonReader.ReadAsInt32().Value;
                    }
                    else if (propertyName.Equals("ShipDuelMoraleWinInferior"))
                    {
                        ShipDuelMoraleWinInferior = jsonReader.ReadAsInt32().Value;
                    }
                    else if (propertyName.Equals("ShipDuelMoraleWinSuperior"))
                    {
                        ShipDuelMoraleWinSuperior = jsonReader.ReadAsInt32().Value;
                    }
                    else if (propertyName.Equals("MoraleStates"))
                    {
                        MoraleStates = GameDataObject.ParseArray<ShipMoraleState>(jsonReader);
                    }
                    else if (propertyName.Equals("ShipLootCoinToMoraleRate"))
                    {
                        ShipLootCoinToMoraleRate = jsonReader.ReadAsInt32().Value;
                    }
                    else if (propertyName.Equals("NotEnoughCrewTravelSpeedMult"))
                    {
                        NotEnoughCrewTravelSpeedMult = (float)jsonReader.ReadAsDecimal().Value;
                    }
                    else if (propertyName.Equals("PlayerCaptainID"))
                    {
                        PlayerCaptainID = new Guid(jsonReader.ReadAsString());
                    }
                    else
                    {
                        // The value of any other property goes to JsonUtilities.DiscardNextBlock.
                        // The loop depends on that call leaving the reader past the value, or a
                        // nested EndObject would end this parse early.
                        JsonUtilities.DiscardNextBlock(jsonReader);
                    }
                }
                else if (jsonReader.TokenType == JsonToken.EndObject)
                {
                    // This object's end is reached: return without reading further, leaving the
                    // reader for the caller.
                    return;
                }
            }
        }
    }
}
