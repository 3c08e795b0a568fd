/*
 * Holds progression tables and character creation choices read from JSON. These are the class cap,
 * per-level integer lists, hybrid class titles, and the IDs of the races, cultures and genders a
 * new character may pick. Loading runs in two steps: Parse fills the ID lists, then
 * UpdateReferences turns each ID list into a list of matching records through the provider. The
 * record lists stay empty until UpdateReferences runs, and any later Parse empties them again.
 * Empty is a shared instance, built on first use, whose lists all hold nothing.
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
    /// Parsed part of a CharacterProgressionData record: the values its record and references read.
    /// </summary>
    public class CharacterProgressionDataComponent : GameDataComponent
    {
        private static CharacterProgressionDataComponent s_empty;
        public static CharacterProgressionDataComponent Empty
        {
            get
            {
                if (s_empty == null)
                {
                    s_empty = new CharacterProgressionDataComponent();
                    s_empty.InitEmptyComponent();
                }
                return s_empty;
            }
        }

        public CharacterProgressionDataComponent()
        {
        }

        /// <summary>
        /// InitEmptyComponent does not set this. A Parse without the property leaves whatever value
        /// it already had, which is zero on a new instance.
        /// </summary>
        public int MaxClasses { get; private set; }
        /// <summary>
        /// These integer lists are stored as given; nothing here checks their lengths or values.
        /// </summary>
        public List<int> SuperChargeCountByCharacterLevel { get; private set; }
        public List<int> WeaponProficiencyPointsByCharacterLevel { get; private set; }
        public List<int> BaseMaxPowerPoolByPowerLevel { get; private set; }
        public HybridClassTitleData[] HybridClassTitles { get; private set; }
        public List<RaceGameData> CharacterCreationValidRaces { get; private set; }
        /// <summary>
        /// ID lists hold the parsed source data. The matching record lists above are rebuilt from
        /// them in UpdateReferences and are never parsed directly.
        /// </summary>
        public List<Guid> CharacterCreationValidRacesIDs { get; private set; }
        public List<CultureGameData> CharacterCreationValidCultures { get; private set; }
        public List<Guid> CharacterCreationValidCulturesIDs { get; private set; }
        public List<GenderGameData> CharacterCreationValidGenders { get; private set; }
        public List<Guid> CharacterCreationValidGendersIDs { get; private set; }
        public List<int> SingleClassPowerLevelByCharacterLevel { get; private set; }
        public List<int> MultiClassPowerLevelByCharacterLevel { get; private set; }

        public override void UpdateReferences(IGameDataProvider gameDataManager)
        {
            // Hybrid titles link their own references. The three ID lists below are then resolved
            // here.
            for (int i = 0; i < HybridClassTitles.Length; ++i)
            {
                HybridClassTitles[i].UpdateReferences(gameDataManager);
            }
            // A new list is made on each call, sized to the ID count. IDs whose lookup yields no
            // RaceGameData are left out, so the result can be shorter and holds no nulls. Example:
            // three IDs with the second unknown give two races, the first and third, in ID order.
            CharacterCreationValidRaces = new List<RaceGameData>(CharacterCreationValidRacesIDs.Count);
            for (int i = 0; i < CharacterCreationValidRacesIDs.Count; ++i)
            {
                RaceGameData gameDataObject = gameDataManager.GetGameDataObject(CharacterCreationValidRacesIDs[i]) as RaceGameData;
                if (gameDataObject != null)
                {
                    CharacterCreationValidRaces.Add(gameDataObject);
                }
            }
            // Same rebuild as for races. An unknown ID, or one naming a record of another type, is
            // dropped rather than replaced.
            CharacterCreationValidCultures = new List<CultureGameData>(CharacterCreationValidCulturesIDs.Count);
            for (int i = 0; i < CharacterCreationValidCulturesIDs.Count; ++i)
            {
                CultureGameData gameDataObject = gameDataManager.GetGameDataObject(CharacterCreationValidCulturesIDs[i]) as CultureGameData;
                if (gameDataObject != null)
                {
                    CharacterCreationValidCultures.Add(gameDataObject);
                }
            }
            // Same rebuild again, for genders; the list keeps the order of the IDs that resolved.
            CharacterCreationValidGenders = new List<GenderGameData>(CharacterCreationValidGendersIDs.Count);
            for (int i = 0; i < CharacterCreationValidGendersIDs.Count; ++i)
            {
                GenderGameData gameDataObject = gameDataManager.GetGameDataObject(CharacterCreationValidGendersIDs[i]) as GenderGameData;
                if (gameDataObject != null)
                {
                    CharacterCreationValidGenders.Add(gameDataObject);
                }
            }
        }

        protected override void InitEmptyComponent()
        {
            SuperChargeCountByCharacterLevel = new List<int>();
            WeaponProficiencyPointsByCharacterLevel = new List<int>();
            BaseMaxPowerPoolByPowerLevel = new List<int>();
            // Every list starts non-null, so UpdateReferences and readers can loop without checks
            // even when the data gives none of them.
            HybridClassTitles = new HybridClassTitleData[0];
            CharacterCreationValidRacesIDs = new List<Guid>();
            CharacterCreationValidRaces = new List<RaceGameData>();
            CharacterCreationValidCulturesIDs = new List<Guid>();
            CharacterCreationValidCultures = new List<CultureGameData>();
            CharacterCreationValidGendersIDs = new List<Guid>();
            CharacterCreationValidGenders = new List<GenderGameData>();
            SingleClassPowerLevelByCharacterLevel = new List<int>();
            MultiClassPowerLevelByCharacterLevel = new List<int>();
        }

        public override void Parse(JsonTextReader jsonReader)
        {
            // Values the data leaves out read as the empty record's.
            InitEmptyComponent();
            while (jsonReader.Read())
            {
                if (jsonReader.TokenType == JsonToken.PropertyName)
                {
                    string propertyName = jsonReader.Value as string;
                    if (propertyName.Equals("MaxClasses"))
                    {
                        // ReadAsInt32 returns a nullable int. Taking .Value throws
                        // InvalidOperationException when the property is JSON null.
                        MaxClasses = jsonReader.ReadAsInt32().Value;
                    }
                    else if (propertyName.Equals("SuperChargeCountByCharacterLevel"))
                    {
                        SuperChargeCountByCharacterLevel = GameDataObject.ParseIntArray(jsonReader);
                    }
                    else if (propertyName.Equals("WeaponProficiencyPointsByCharacterLevel"))
                    {
                        WeaponProficiencyPointsByCharacterLevel = GameDataObject.ParseIntArray(jsonReader);
                    }
                    else if (propertyName.Equals("BaseMaxPowerPoolByPowerLevel"))
                    {
                        BaseMaxPowerPoolByPowerLevel = GameDataObject.ParseIntArray(jsonReader);
                    }
                    else if (propertyName.Equals("HybridClassTitles"))
                    {
                        HybridClassTitles = GameDataObject.ParseArray<HybridClassTitleData>(jsonReader);
                    }
                    else if (propertyName.Equals("CharacterCreationValidRacesIDs"))
                    {
                        // Only IDs are read here; the records they name are looked up later, in
                        // UpdateReferences.
                        CharacterCreationValidRacesIDs = GameDataObject.ParseGuidArray(jsonReader);
                    }
                    else if (propertyName.Equals("CharacterCreationValidCulturesIDs"))
                    {
                        CharacterCreationValidCulturesIDs = GameDataObject.ParseGuidArray(jsonReader);
                    }
                    else if (propertyName.Equals("CharacterCreationValidGendersIDs"))
                    {
                        CharacterCreationValidGendersIDs = GameDataObject.ParseGuidArray(jsonReader);
                    }
                    else if (propertyName.Equals("SingleClassPowerLevelByCharacterLevel"))
                    {
                        SingleClassPowerLevelByCharacterLevel = GameDataObject.ParseIntArray(jsonReader);
                    }
                    else if (propertyName.Equals("MultiClassPowerLevelByCharacterLevel"))
                    {
                        MultiClassPowerLevelByCharacterLevel = GameDataObject.ParseIntArray(jsonReader);
                    }
                    else
                    {
                        // Unknown properties are skipped whole, so the loop stays on this object's
                        // own property names.
                        JsonUtilities.DiscardNextBlock(jsonReader);
                    }
                }
                else if (jsonReader.TokenType == JsonToken.EndObject)
                {
                    // The first EndObject seen at this level closes the component, because every
                    // value above has been read through to its end.
                    return;
                }
            }
        }
    }
}
