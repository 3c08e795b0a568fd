/*
 * Holds one bestiary entry: the creature's stats record, kills to master, an experience
 * multiplier, a parent entry, a picture path, a description id in the Cyclopedia string table, two
 * damage values with an override flag, and reveal point overrides. Parse reads the JSON and stores
 * the two references only as Guids. UpdateReferences later swaps those Guids for loaded records
 * and passes the provider down to the damage data and each reveal point. Parse or the empty setup
 * must therefore run before UpdateReferences, which dereferences the damage objects and the array.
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
    /// Parsed part of a BestiaryEntry record: the values its record and references read.
    /// </summary>
    public class BestiaryEntryComponent : GameDataComponent
    {
        private static BestiaryEntryComponent s_empty;
        /// <summary>
        /// Built on the first read. Its InitEmptyComponent call points the references at the empty
        /// records and gives it an empty reveal array.
        /// </summary>
        public static BestiaryEntryComponent Empty
        {
            get
            {
                if (s_empty == null)
                {
                    s_empty = new BestiaryEntryComponent();
                    s_empty.InitEmptyComponent();
                }
                return s_empty;
            }
        }

        public BestiaryEntryComponent()
        {
        }

        public CharacterStatsGameData CharacterStats { get; private set; }
        public Guid CharacterStatsID { get; private set; }
        public int KillsToMaster { get; private set; }
        public float ExperienceMultiplier { get; private set; }
        public BestiaryEntryGameData ParentObject { get; private set; }
        public Guid ParentObjectID { get; private set; }
        public string PicturePath { get; private set; }
        /// <summary>
        /// Id of the description text. It is -1 after the empty setup, and both GetDescription
        /// overloads look it up in the Cyclopedia table.
        /// </summary>
        public int Description { get; private set; }
        public StringTableType DescriptionStringTable { get { return StringTableType.Cyclopedia; } }
        public string GetDescription() { return StringTableManager.GetText(DescriptionStringTable, Description); }
        /// <summary>
        /// This overload also passes the gender to StringTableManager.GetText along with the table
        /// and id.
        /// </summary>
        public string GetDescription(Gender gender) { return StringTableManager.GetText(DescriptionStringTable, Description, gender); }
        public bool OverrideDamage { get; private set; }
        public DamageData PrimaryDamage { get; private set; }
        public DamageData SecondaryDamage { get; private set; }
        public BestiaryRevealPointOverride[] OverrideRevealPoints { get; private set; }

        public override void UpdateReferences(IGameDataProvider gameDataManager)
        {
            // A lookup that finds nothing, or finds a record of another type, falls back to the
            // shared empty record. CharacterStats and ParentObject are therefore never null after
            // this call.
            CharacterStats = gameDataManager.GetGameDataObject(CharacterStatsID) as CharacterStatsGameData;
            if (CharacterStats == null)
            {
                CharacterStats = Game.GameData.CharacterStatsGameData.Empty;
            }
            ParentObject = gameDataManager.GetGameDataObject(ParentObjectID) as BestiaryEntryGameData;
            if (ParentObject == null)
            {
                ParentObject = Game.GameData.BestiaryEntryGameData.Empty;
            }
            // These calls need non-null damage objects and a non-null array; InitEmptyComponent
            // sets them and Parse replaces them with parsed ones.
            PrimaryDamage.UpdateReferences(gameDataManager);
            SecondaryDamage.UpdateReferences(gameDataManager);
            for (int i = 0; i < OverrideRevealPoints.Length; ++i)
            {
                OverrideRevealPoints[i].UpdateReferences(gameDataManager);
            }
        }

        /// <summary>
        /// Resets only the two references, Description, both damage objects and the reveal array.
        /// The two IDs, KillsToMaster, ExperienceMultiplier, PicturePath and OverrideDamage keep
        /// whatever values they already held.
        /// </summary>
        protected override void InitEmptyComponent()
        {
            CharacterStats = Game.GameData.CharacterStatsGameData.Empty;
            ParentObject = Game.GameData.BestiaryEntryGameData.Empty;
            Description = -1;
            PrimaryDamage = new DamageData();
            SecondaryDamage = new DamageData();
            OverrideRevealPoints = new BestiaryRevealPointOverride[0];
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
                    if (propertyName.Equals("CharacterStatsID"))
                    {
                        // new Guid throws on text that is not a valid Guid and on a null string.
                        CharacterStatsID = new Guid(jsonReader.ReadAsString());
                    }
                    else if (propertyName.Equals("KillsToMaster"))
                    {
                        KillsToMaster = jsonReader.ReadAsInt32().Value;
                    }
                    else if (propertyName.Equals("ExperienceMultiplier"))
                    {
                        // The value is read as a decimal and cast to float, which rounds to the
                        // nearest float: 1.1 becomes about 1.10000002.
                        ExperienceMultiplier = (float)jsonReader.ReadAsDecimal().Value;
                    }
                    else if (propertyName.Equals("ParentObjectID"))
                    {
                        ParentObjectID = new Guid(jsonReader.ReadAsString());
                    }
                    else if (propertyName.Equals("PicturePath"))
                    {
                        PicturePath = jsonReader.ReadAsString();
                    }
                    else if (propertyName.Equals("Description"))
                    {
                        Description = jsonReader.ReadAsInt32().Value;
                    }
                    else if (propertyName.Equals("OverrideDamage"))
                    {
                        OverrideDamage = bool.Parse(jsonReader.ReadAsString());
                    }
                    else if (propertyName.Equals("PrimaryDamage"))
                    {
                        // A fresh DamageData is made for each parse, so values from an earlier
                        // parse or from the empty setup are not carried over.
                        PrimaryDamage = new DamageData();
                        GameDataStructure.Parse(jsonReader, PrimaryDamage);
                    }
                    else if (propertyName.Equals("SecondaryDamage"))
                    {
                        SecondaryDamage = new DamageData();
                        GameDataStructure.Parse(jsonReader, SecondaryDamage);
                    }
                    else if (propertyName.Equals("OverrideRevealPoints"))
                    {
                        // The parsed array replaces the empty one set at the start of Parse.
                        OverrideRevealPoints = GameDataObject.ParseArray<BestiaryRevealPointOverride>(jsonReader);
                    }
                    else
                    {
                        JsonUtilities.DiscardNextBlock(jsonReader);
                    }
                }
                else if (jsonReader.TokenType == JsonToken.EndObject)
                {
                    return;
                }
            }
        }
    }
}
