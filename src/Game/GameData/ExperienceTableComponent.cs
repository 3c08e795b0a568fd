/*
 * Holds the experience rules read from one JSON record. Parse first empties the two row arrays. It
 * then reads quest weights, percentages, flat experience amounts, modifiers, multipliers and two
 * row arrays by property name, and discards any other property. UpdateReferences must follow
 * Parse, since it walks both arrays and passes the provider on to each row; the rows' own Parse
 * shown here keeps no values.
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
    /// Parsed part of a ExperienceTable record: the values its record and references read.
    /// </summary>
    public class ExperienceTableComponent : GameDataComponent
    {
        private static ExperienceTableComponent s_empty;
        public static ExperienceTableComponent Empty
        {
            get
            {
                if (s_empty == null)
                {
                    s_empty = new ExperienceTableComponent();
                    s_empty.InitEmptyComponent();
                }
                return s_empty;
            }
        }

        public ExperienceTableComponent()
        {
        }

        /// <summary>
        /// Never null after Parse or on Empty: InitEmptyComponent starts it as an empty array, and
        /// the parse replaces it only when the property is present.
        /// </summary>
        public ExperienceStructure[] ExperienceReference { get; private set; }
        /// <summary>
        /// Stored unsigned but read as a signed int and cast, so a negative value in the data wraps
        /// around, for example -1 becomes 4294967295.
        /// </summary>
        public uint MajorQuestWeight { get; private set; }
        public uint StandardQuestWeight { get; private set; }
        public uint MinorQuestWeight { get; private set; }
        /// <summary>
        /// Whole-number percentages as stored in the data; any scaling happens where they are used.
        /// </summary>
        public int StoredExperiencePercent { get; private set; }
        public int StoredExperienceHigherLevelPercent { get; private set; }
        public int PartySizeBonusExperiencePercent { get; private set; }
        public int BestiaryExperience { get; private set; }
        public int MapExplorationExperience { get; private set; }
        public int MapMarkerDiscoveryExperience { get; private set; }
        public int DisarmTrapExperienceModifier { get; private set; }
        public int PickLockExperienceModifier { get; private set; }
        /// <summary>
        /// Read as decimal and narrowed to float, so a value such as 1.1 keeps only float
        /// precision.
        /// </summary>
        public float QuestXPMultiplier { get; private set; }
        public float CombatXPMultiplier { get; private set; }
        public float ExplorationXPMultiplier { get; private set; }
        public float TrapLockXPMultiplier { get; private set; }
        public ExperienceTableStructure[] WorldMapEncounterExperience { get; private set; }

        public override void UpdateReferences(IGameDataProvider gameDataManager)
        {
            // The loops walk both arrays and rely on them being non-null; InitEmptyComponent in
            // Parse provides that.
            for (int i = 0; i < ExperienceReference.Length; ++i)
            {
                ExperienceReference[i].UpdateReferences(gameDataManager);
            }
            for (int i = 0; i < WorldMapEncounterExperience.Length; ++i)
            {
                WorldMapEncounterExperience[i].UpdateReferences(gameDataManager);
            }
        }

        protected override void InitEmptyComponent()
        {
            // Empty arrays rather than null let UpdateReferences run on the shared empty instance
            // without a null check.
            ExperienceReference = new ExperienceStructure[0];
            WorldMapEncounterExperience = new ExperienceTableStructure[0];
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
                    if (propertyName.Equals("ExperienceReference"))
                    {
                        ExperienceReference = GameDataObject.ParseArray<ExperienceStructure>(jsonReader);
                    }
                    else if (propertyName.Equals("MajorQuestWeight"))
                    {
                        // ReadAsInt32 returns null for a JSON null, and reading .Value on that
                        // throws InvalidOperationException, so every numeric field here must hold
                        // a number when present.
                        MajorQuestWeight = (uint)jsonReader.ReadAsInt32().Value;
                    }
                    else if (propertyName.Equals("StandardQuestWeight"))
                    {
                        StandardQuestWeight = (uint)jsonReader.ReadAsInt32().Value;
                    }
                    else if (propertyName.Equals("MinorQuestWeight"))
                    {
                        MinorQuestWeight = (uint)jsonReader.ReadAsInt32().Value;
                    }
                    else if (propertyName.Equals("StoredExperiencePercent"))
                    {
                        StoredExperiencePercent = jsonReader.ReadAsInt32().Value;
                    }
                    else if (propertyName.Equals("StoredExperienceHigherLevelPercent"))
                    {
                        StoredExperienceHigherLevelPercent = jsonReader.ReadAsInt32().Value;
                    }
                    else if (propertyName.Equals("PartySizeBonusExperiencePercent"))
                    {
                        PartySizeBonusExperiencePercent = jsonReader.ReadAsInt32().Value;
                    }
                    else if (propertyName.Equals("BestiaryExperience"))
                    {
                        BestiaryExperience = jsonReader.ReadAsInt32().Value;
                    }
                    else if (propertyName.Equals("MapExplorationExperience"))
                    {
                        MapExplorationExperience = jsonReader.ReadAsInt32().Value;
                    }
                    else if (propertyName.Equals("MapMarkerDiscoveryExperience"))
                    {
                        MapMarkerDiscoveryExperience = jsonReader.ReadAsInt32().Value;
                    }
                    else if (propertyName.Equals("DisarmTrapExperienceModifier"))
                    {
                        DisarmTrapExperienceModifier = jsonReader.ReadAsInt32().Value;
                    }
                    else if (propertyName.Equals("PickLockExperienceModifier"))
                    {
                        PickLockExperienceModifier = jsonReader.ReadAsInt32().Value;
                    }
                    else if (propertyName.Equals("QuestXPMultiplier"))
                    {
                        // ReadAsDecimal also accepts integers written without a decimal point, so
                        // 2 reads as 2.0.
                        QuestXPMultiplier = (float)jsonReader.ReadAsDecimal().Value;
                    }
                    else if (propertyName.Equals("CombatXPMultiplier"))
                    {
                        CombatXPMultiplier = (float)jsonReader.ReadAsDecimal().Value;
                    }
                    else if (propertyName.Equals("ExplorationXPMultiplier"))
                    {
                        ExplorationXPMultiplier = (float)jsonReader.ReadAsDecimal().Value;
                    }
                    else if (propertyName.Equals("TrapLockXPMultiplier"))
                    {
                        TrapLockXPMultiplier = (float)jsonReader.ReadAsDecimal().Value;
                    }
                    else if (propertyName.Equals("WorldMapEncounterExperience"))
                    {
                        // The same array parser as ExperienceReference, but with a different row
                        // type.
                        WorldMapEncounterExperience = GameDataObject.ParseArray<ExperienceTableStructure>(jsonReader);
                    }
                    else
                    {
                        // Unknown names are skipped so the table tolerates extra fields.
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
