/*
 * Holds an acoustic environment name together with the condition attached to it, both read from
 * one JSON object; the private setters leave them unchanged after parsing.
 */
using System;
using Newtonsoft.Json;
using OEIFormats.FlowCharts;

namespace Game.GameData
{
    public class AcousticEnvironmentConditional : Onyx.GameDataStructure
    {
        //
        // Properties
        //
        public string Environment { get; private set; }
        public ConditionalExpression EnvironmentCondition { get; private set; }
        //
        // Public methods
        //
        public AcousticEnvironmentConditional () {
        }
        
        /// <summary>
        /// Stops at the first EndObject the loop meets, so the condition parser and the discard
        /// call must consume whole nested values; if the stream ends first, unread properties stay
        /// null.
        /// </summary>
        public override void  Parse(JsonTextReader jsonReader) {
            while (jsonReader.Read())
            {
                if (jsonReader.TokenType == JsonToken.PropertyName)
                {
                    string propertyName = jsonReader.Value as string;
                    if (propertyName.Equals("Environment"))
                    {
                        // ReadAsString yields null for a JSON null value.
                        Environment = jsonReader.ReadAsString();
                    }
                    else if (propertyName.Equals("EnvironmentCondition")) {
                        EnvironmentCondition = Onyx.GameDataObject.ParseConditional(jsonReader);
                    }
                    else
                    {
                        Onyx.JsonUtilities.DiscardNextBlock(jsonReader);
                    }
                }
                else if (jsonReader.TokenType == JsonToken.EndObject) {
                    return;
                }
            }
        }
    } // AcousticEnvironmentConditional
} // Game.GameData
