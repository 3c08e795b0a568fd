/*
 * Holds one companion record's parsed values and links them to the other records they name. Parse
 * first resets every field to the empty state. It then fills only the properties the JSON object
 * names, skips all others, and stops at the object's end. UpdateReferences has to run after Parse.
 * It turns ProgressionTablesIDs into table objects and lets each topic and threshold entry resolve
 * its own IDs. A lazily built shared Empty instance stands in for records that have no companion
 * component.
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
    /// A companion: the guid its character carries, whether it is a sidekick, the progression tables it may take, the topics it cares about, and what it does at each relationship threshold with the player (indexed by threshold) and with other companions.
    /// </summary>
    public class CompanionComponent : GameDataComponent
    {
        private static CompanionComponent s_empty;
        /// <summary>
        /// Built on first read and then reused. Its collections are all zero-length, so loops over
        /// an empty companion run zero times instead of failing on null.
        /// </summary>
        public static CompanionComponent Empty
        {
            get
            {
                if (s_empty == null)
                {
                    s_empty = new CompanionComponent();
                    s_empty.InitEmptyComponent();
                }
                return s_empty;
            }
        }

        public CompanionComponent()
        {
        }

        public Guid CompanionGuid { get; private set; }
        public bool IsSidekick { get; private set; }
        public List<CharacterProgressionTableGameData> ProgressionTables { get; private set; }
        /// <summary>
        /// The raw IDs as parsed; ProgressionTables is derived from this list and holds only the
        /// IDs that resolved.
        /// </summary>
        public List<Guid> ProgressionTablesIDs { get; private set; }
        public CompanionTopic[] Topics { get; private set; }
        /// <summary>
        /// Indexed by relationship threshold, so the entry for a threshold is found by position
        /// rather than by search.
        /// </summary>
        public ThresholdInfo[] PlayerRelationship { get; private set; }
        public CompanionThresholdInfo[] CompanionRelationships { get; private set; }

        public override void UpdateReferences(IGameDataProvider gameDataManager)
        {
            // The list is rebuilt from the IDs on every call, so calling again replaces it instead
            // of appending. The capacity is the ID count, but the result can be shorter: with 3
            // IDs and one that is not a progression table, 2 tables remain.
            ProgressionTables = new List<CharacterProgressionTableGameData>(ProgressionTablesIDs.Count);
            for (int i = 0; i < ProgressionTablesIDs.Count; ++i)
            {
                // The as cast turns both a missing record and a record of another type into null,
                // and the check below drops it.
                CharacterProgressionTableGameData gameDataObject = gameDataManager.GetGameDataObject(ProgressionTablesIDs[i]) as CharacterProgressionTableGameData;
                if (gameDataObject != null)
                {
                    ProgressionTables.Add(gameDataObject);
                }
            }
            // Each entry resolves its own references. These loops need non-null arrays, which
            // Parse's reset gives them even when the JSON leaves a property out.
            for (int i = 0; i < Topics.Length; ++i)
            {
                Topics[i].UpdateReferences(gameDataManager);
            }
            for (int i = 0; i < PlayerRelationship.Length; ++i)
            {
                PlayerRelationship[i].UpdateReferences(gameDataManager);
            }
            for (int i = 0; i < CompanionRelationships.Length; ++i)
            {
                CompanionRelationships[i].UpdateReferences(gameDataManager);
            }
        }

        protected override void InitEmptyComponent()
        {
            ProgressionTablesIDs = new List<Guid>();
            ProgressionTables = new List<CharacterProgressionTableGameData>();
            Topics = new CompanionTopic[0];
            PlayerRelationship = new ThresholdInfo[0];
            CompanionRelationships = new CompanionThresholdInfo[0];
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
                    // Names match case-sensitively, and each branch reads its own value so that
                    // the next Read lands on the following property.
                    if (propertyName.Equals("CompanionGuid"))
                    {
                        // ReadAsString returns null for a JSON null, which the Guid constructor
                        // rejects with an exception.
                        CompanionGuid = new Guid(jsonReader.ReadAsString());
                    }
                    else if (propertyName.Equals("IsSidekick"))
                    {
                        // bool.Parse accepts "true" or "false" in any letter case and throws
                        // FormatException for any other text.
                        IsSidekick = bool.Parse(jsonReader.ReadAsString());
                    }
                    else if (propertyName.Equals("ProgressionTablesIDs"))
                    {
                        ProgressionTablesIDs = GameDataObject.ParseGuidArray(jsonReader);
                    }
                    else if (propertyName.Equals("Topics"))
                    {
                        Topics = GameDataObject.ParseArray<CompanionTopic>(jsonReader);
                    }
                    else if (propertyName.Equals("PlayerRelationship"))
                    {
                        PlayerRelationship = GameDataObject.ParseArray<ThresholdInfo>(jsonReader);
                    }
                    else if (propertyName.Equals("CompanionRelationships"))
                    {
                        CompanionRelationships = GameDataObject.ParseArray<CompanionThresholdInfo>(jsonReader);
                    }
                    else
                    {
                        // Properties not listed above have their value skipped, so the data may
                        // carry extra fields without breaking parsing.
                        JsonUtilities.DiscardNextBlock(jsonReader);
                    }
                }
                else if (jsonReader.TokenType == JsonToken.EndObject)
                {
                    // The loop returns at the first EndObject it reads; values handled by the
                    // branches above are read inside those branches.
                    return;
                }
            }
        }
    }
}
