/*
 * Holds the single setting of a custom AI settings record, its default conditional script set, and
 * loads it in two steps. Parse reads only the DefaultConditionalID guid from the JSON and skips
 * every other property. UpdateReferences then looks that guid up through the data provider and
 * stores the resolved record, so Parse has to run first. Empty is a lazily built shared instance
 * whose conditional is the empty script set.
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
    /// Parsed part of a CustomAISettings record: the values its record and references read.
    /// </summary>
    public class CustomAISettingsComponent : GameDataComponent
    {
        /// <summary>
        /// Shared instance behind Empty; it is created on the first read of Empty and reused after
        /// that.
        /// </summary>
        private static CustomAISettingsComponent s_empty;
        public static CustomAISettingsComponent Empty
        {
            get
            {
                if (s_empty == null)
                {
                    s_empty = new CustomAISettingsComponent();
                    s_empty.InitEmptyComponent();
                }
                return s_empty;
            }
        }

        public CustomAISettingsComponent()
        {
        }

        public CustomAIConditionalScriptSetGameData DefaultConditional { get; private set; }
        public Guid DefaultConditionalID { get; private set; }

        public override void UpdateReferences(IGameDataProvider gameDataManager)
        {
            // The as cast gives null when the lookup finds nothing or finds a record of another
            // type; either way the empty script set is used below, so DefaultConditional is not
            // null after this call.
            DefaultConditional = gameDataManager.GetGameDataObject(DefaultConditionalID) as CustomAIConditionalScriptSetGameData;
            if (DefaultConditional == null)
            {
                DefaultConditional = Game.GameData.CustomAIConditionalScriptSetGameData.Empty;
            }
        }

        /// <summary>
        /// DefaultConditionalID is not reset here, so a Parse whose data lacks that property leaves
        /// the instance's earlier ID in place.
        /// </summary>
        protected override void InitEmptyComponent()
        {
            DefaultConditional = Game.GameData.CustomAIConditionalScriptSetGameData.Empty;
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
                    if (propertyName.Equals("DefaultConditionalID"))
                    {
                        // new Guid throws if the text is not in guid form, and ReadAsString yields
                        // null for a JSON null, which the constructor also rejects.
                        DefaultConditionalID = new Guid(jsonReader.ReadAsString());
                    }
                    else
                    {
                        // An unknown property is skipped along with its whole value, so a nested
                        // object's EndObject is never seen by the check below.
                        JsonUtilities.DiscardNextBlock(jsonReader);
                    }
                }
                else if (jsonReader.TokenType == JsonToken.EndObject)
                {
                    // The first EndObject at this level closes the component and stops the read.
                    return;
                }
            }
        }
    }
}
