/*
 * Keeps a list of player usable scripts as conditionals. Parse fills it from the JSON array, and
 * UpdateReferences then passes the game data provider on to each script in turn.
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
    /// Parsed part of a AICustomizationConditionals record: the values its record and references read.
    /// </summary>
    public class AICustomizationConditionalsComponent : GameDataComponent
    {
        private static AICustomizationConditionalsComponent s_empty;
        public static AICustomizationConditionalsComponent Empty
        {
            get
            {
                if (s_empty == null)
                {
                    s_empty = new AICustomizationConditionalsComponent();
                    s_empty.InitEmptyComponent();
                }
                return s_empty;
            }
        }

        public AICustomizationConditionalsComponent()
        {
        }

        /// <summary>
        /// Set to an empty array before parsing, so data without a Conditionals entry leaves it
        /// empty rather than null.
        /// </summary>
        public PlayerUsableScript[] Conditionals { get; private set; }

        public override void UpdateReferences(IGameDataProvider gameDataManager)
        {
            for (int i = 0; i < Conditionals.Length; ++i)
            {
                // With the empty array from InitEmptyComponent this loop does nothing, so the
                // empty record and records without conditionals resolve nothing.
                Conditionals[i].UpdateReferences(gameDataManager);
            }
        }

        protected override void InitEmptyComponent()
        {
            // A zero-length array rather than null, so code that reads Conditionals can loop over
            // it without a null check.
            Conditionals = new PlayerUsableScript[0];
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
                    if (propertyName.Equals("Conditionals"))
                    {
                        // GameDataObject.ParseArray reads each array element as a
                        // PlayerUsableScript.
                        Conditionals = GameDataObject.ParseArray<PlayerUsableScript>(jsonReader);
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
