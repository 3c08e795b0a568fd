/*
 * Reads a JSON object of global AI tuning values into nine float properties, with one branch per
 * known property name, and skips any other name. Each value is read as a decimal and narrowed to
 * float. Properties missing from the JSON stay at 0. Empty returns one shared instance that is
 * created on first access.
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
    /// Global AI timings and distances.
    /// </summary>
    public class AISettingsComponent : GameDataComponent
    {
        private static AISettingsComponent s_empty;
        public static AISettingsComponent Empty
        {
            get
            {
                if (s_empty == null)
                {
                    s_empty = new AISettingsComponent();
                    s_empty.InitEmptyComponent();
                }
                return s_empty;
            }
        }

        public AISettingsComponent()
        {
        }

        /// <summary>
        /// The setters are private, so Parse is the only code here that assigns these values.
        /// </summary>
        public float RetreatMinimumDistanceSq { get; private set; }
        public float ActionReevaluationInterval { get; private set; }
        public float SearchTetherTime { get; private set; }
        public float RetreatOutOfCombatTime { get; private set; }
        public float RequestHelpShoutInterval { get; private set; }
        public float CowerInCombatDuration { get; private set; }
        public float BlockingDoorMaxWaitDuration { get; private set; }
        public float CombatMoveSpeedMultiplier { get; private set; }
        public float CombatMoveSpeedMatchDistance { get; private set; }

        public override void Parse(JsonTextReader jsonReader)
        {
            // The loop ends at the first EndObject token it sees, which is the close of this
            // settings object, or when the reader has no more tokens.
            while (jsonReader.Read())
            {
                if (jsonReader.TokenType == JsonToken.PropertyName)
                {
                    string propertyName = jsonReader.Value as string;
                    // For example, an object holding ActionReevaluationInterval 1.5 and an unknown
                    // Other 3 sets ActionReevaluationInterval to 1.5f, hands Other to
                    // DiscardNextBlock, and leaves the remaining eight properties at 0.
                    if (propertyName.Equals("RetreatMinimumDistanceSq"))
                    {
                        // Calling .Value on the nullable decimal throws InvalidOperationException
                        // when the JSON value is null, so each listed property must hold a number.
                        // Each of the following branches has this same rule.
                        RetreatMinimumDistanceSq = (float)jsonReader.ReadAsDecimal().Value;
                    }
                    else if (propertyName.Equals("ActionReevaluationInterval"))
                    {
                        ActionReevaluationInterval = (float)jsonReader.ReadAsDecimal().Value;
                    }
                    else if (propertyName.Equals("SearchTetherTime"))
                    {
                        SearchTetherTime = (float)jsonReader.ReadAsDecimal().Value;
                    }
                    else if (propertyName.Equals("RetreatOutOfCombatTime"))
                    {
                        RetreatOutOfCombatTime = (float)jsonReader.ReadAsDecimal().Value;
                    }
                    else if (propertyName.Equals("RequestHelpShoutInterval"))
                    {
                        RequestHelpShoutInterval = (float)jsonReader.ReadAsDecimal().Value;
                    }
                    else if (propertyName.Equals("CowerInCombatDuration"))
                    {
                        CowerInCombatDuration = (float)jsonReader.ReadAsDecimal().Value;
                    }
                    else if (propertyName.Equals("BlockingDoorMaxWaitDuration"))
                    {
                        BlockingDoorMaxWaitDuration = (float)jsonReader.ReadAsDecimal().Value;
                    }
                    else if (propertyName.Equals("CombatMoveSpeedMultiplier"))
                    {
                        CombatMoveSpeedMultiplier = (float)jsonReader.ReadAsDecimal().Value;
                    }
                    else if (propertyName.Equals("CombatMoveSpeedMatchDistance"))
                    {
                        CombatMoveSpeedMatchDistance = (float)jsonReader.ReadAsDecimal().Value;
                    }
                    else
                    {
                        // A name not listed above goes to DiscardNextBlock instead of being
                        // assigned, so the reader moves past its value before the next token is
                        // examined.
                        JsonUtilities.DiscardNextBlock(jsonReader);
                    }
                }
                else if (jsonReader.TokenType == JsonToken.EndObject)
                {
                    // Returning here leaves the reader on this object's EndObject token for the
                    // caller.
                    return;
                }
            }
        }
    }
}
