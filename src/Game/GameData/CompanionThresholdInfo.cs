/*
 * Describes how one companion reacts to another across relationship thresholds. Parse resets the
 * threshold array and then fills CompanionID and RelationshipThresholds from the JSON.
 * UpdateReferences must run afterwards to resolve the other companion's record and to let each
 * threshold entry resolve its own references.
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
    /// What a companion does at each relationship threshold with one other companion (RelationshipThresholds is indexed by relationship threshold).
    /// </summary>
    public class CompanionThresholdInfo : GameDataStructure
    {
        public CompanionThresholdInfo()
        {
        }

        /// <summary>
        /// Set only by UpdateReferences. It stays null when CompanionID does not resolve to a
        /// companion record, so readers must check it.
        /// </summary>
        public CompanionGameData Companion { get; private set; }
        public Guid CompanionID { get; private set; }
        public ThresholdInfo[] RelationshipThresholds { get; private set; }

        public override void UpdateReferences(IGameDataProvider gameDataManager)
        {
            // No Empty fallback is applied here, unlike the thresholds' own lookups in other
            // records.
            Companion = gameDataManager.GetGameDataObject(CompanionID) as CompanionGameData;
            // Safe to loop without a null check because Parse's reset gives a zero-length array
            // when the JSON has no thresholds.
            for (int i = 0; i < RelationshipThresholds.Length; ++i)
            {
                RelationshipThresholds[i].UpdateReferences(gameDataManager);
            }
        }

        protected override void InitEmptyComponent()
        {
            // Only the array is reset; CompanionID is left as it was before parsing.
            RelationshipThresholds = new ThresholdInfo[0];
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
                    if (propertyName.Equals("CompanionID"))
                    {
                        // The Guid constructor throws on text that is not a GUID, and on null when
                        // the JSON value is null.
                        CompanionID = new Guid(jsonReader.ReadAsString());
                    }
                    else if (propertyName.Equals("RelationshipThresholds"))
                    {
                        RelationshipThresholds = GameDataObject.ParseArray<ThresholdInfo>(jsonReader);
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
