/*
 * Reads one world map encounter row object by discarding every property's value and returning at
 * the object's end, so the row keeps no values.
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
    /// Experience awarded for one world map encounter kind.
    /// </summary>
    public class ExperienceTableStructure : GameDataStructure
    {
        public ExperienceTableStructure()
        {
        }



        public override void Parse(JsonTextReader jsonReader)
        {
            while (jsonReader.Read())
            {
                if (jsonReader.TokenType == JsonToken.PropertyName)
                {
                    string propertyName = jsonReader.Value as string;
                    JsonUtilities.DiscardNextBlock(jsonReader);
                }
                else if (jsonReader.TokenType == JsonToken.EndObject)
                {
                    // Returning here lets ParseArray in ExperienceTableComponent go on to the next
                    // row.
                    return;
                }
            }
        }
    }
}
