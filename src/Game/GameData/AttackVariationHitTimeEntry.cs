/*
 * Describes one animation controller's timing for an attack variation: the controller name, how
 * long before the hit, and whether looping is supported. Parse reads these from a JSON object,
 * passes unknown properties to DiscardNextBlock, and stops at that object's EndObject.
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
    /// Hit timing of an attack variation for one animation controller.
    /// </summary>
    public class AttackVariationHitTimeEntry : GameDataStructure
    {
        public AttackVariationHitTimeEntry()
        {
        }

        public string ControllerName { get; private set; }
        public float PreHitDuration { get; private set; }
        public bool SupportsLooping { get; private set; }

        public override void Parse(JsonTextReader jsonReader)
        {
            while (jsonReader.Read())
            {
                if (jsonReader.TokenType == JsonToken.PropertyName)
                {
                    string propertyName = jsonReader.Value as string;
                    if (propertyName.Equals("ControllerName"))
                    {
                        ControllerName = jsonReader.ReadAsString();
                    }
                    else if (propertyName.Equals("PreHitDuration"))
                    {
                        // The duration arrives as decimal and is narrowed to float, so 0.35
                        // becomes 0.35f. A JSON null throws InvalidOperationException.
                        PreHitDuration = (float)jsonReader.ReadAsDecimal().Value;
                    }
                    else if (propertyName.Equals("SupportsLooping"))
                    {
                        // Only "true" or "false", in any case, is accepted; other text throws
                        // FormatException.
                        SupportsLooping = bool.Parse(jsonReader.ReadAsString());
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
