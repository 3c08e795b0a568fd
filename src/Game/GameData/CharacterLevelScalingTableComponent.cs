/*
 * Holds the list of level scaling rules read from a JSON object. Once records are available, it
 * asks each rule to link its references. Parse resets the list to an empty array before reading,
 * so data without the list yields zero rules rather than null. Empty is a shared instance, built
 * on first use, that holds no rules.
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
    /// Parsed part of a CharacterLevelScalingTable record: the values its record and references read.
    /// </summary>
    public class CharacterLevelScalingTableComponent : GameDataComponent
    {
        private static CharacterLevelScalingTableComponent s_empty;
        public static CharacterLevelScalingTableComponent Empty
        {
            get
            {
                if (s_empty == null)
                {
                    s_empty = new CharacterLevelScalingTableComponent();
                    s_empty.InitEmptyComponent();
                }
                return s_empty;
            }
        }

        public CharacterLevelScalingTableComponent()
        {
        }

        public LevelScalingRule[] ExpectedCharacterLevelAdjustments { get; private set; }

        /// <summary>
        /// The array is set only by InitEmptyComponent or Parse, so one of them must have run
        /// before this loop. The loop passes the provider to each rule in order.
        /// </summary>
        public override void UpdateReferences(IGameDataProvider gameDataManager)
        {
            for (int i = 0; i < ExpectedCharacterLevelAdjustments.Length; ++i)
            {
                ExpectedCharacterLevelAdjustments[i].UpdateReferences(gameDataManager);
            }
        }

        protected override void InitEmptyComponent()
        {
            // A zero-length array rather than null, so loops over the rules simply do nothing.
            ExpectedCharacterLevelAdjustments = new LevelScalingRule[0];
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
                    if (propertyName.Equals("ExpectedCharacterLevelAdjustments"))
                    {
                        // ParseArray is handed the reader on the property name and returns the
                        // parsed rules. They replace the empty array set at the start of Parse.
                        ExpectedCharacterLevelAdjustments = GameDataObject.ParseArray<LevelScalingRule>(jsonReader);
                    }
                    else
                    {
                        // Any other property's value is skipped whole, so its contents are not
                        // read as this object's properties.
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
