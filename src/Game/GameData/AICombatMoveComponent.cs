/*
 * Holds one setting of the AI's combat move, whether it retreats, which Parse reads from JSON.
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
    /// Combat move state settings: whether the move retreats from the target.
    /// </summary>
    public class AICombatMoveComponent : GameDataComponent
    {
        private static AICombatMoveComponent s_empty;
        public static AICombatMoveComponent Empty
        {
            get
            {
                if (s_empty == null)
                {
                    s_empty = new AICombatMoveComponent();
                    s_empty.InitEmptyComponent();
                }
                return s_empty;
            }
        }

        public AICombatMoveComponent()
        {
        }

        /// <summary>
        /// False unless the data sets it, because Parse does not reset it before reading.
        /// </summary>
        public bool Retreating { get; private set; }

        public override void Parse(JsonTextReader jsonReader)
        {
            while (jsonReader.Read())
            {
                if (jsonReader.TokenType == JsonToken.PropertyName)
                {
                    string propertyName = jsonReader.Value as string;
                    if (propertyName.Equals("Retreating"))
                    {
                        // bool.Parse ignores case and surrounding spaces, so "True" and "true"
                        // both give true; any other text, or a missing value, throws.
                        Retreating = bool.Parse(jsonReader.ReadAsString());
                    }
                    else
                    {
                        // Other properties are passed over, so extra fields in the data do not
                        // affect the move.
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
