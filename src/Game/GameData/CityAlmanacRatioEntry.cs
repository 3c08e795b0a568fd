/*
 * Stands for one race share in a city almanac but stores nothing: Parse walks one JSON object,
 * hands every property value to DiscardNextBlock and returns at the object's end.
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
    /// A race share listed in a city almanac.
    /// </summary>
    public class CityAlmanacRatioEntry : GameDataStructure
    {
        public CityAlmanacRatioEntry()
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
                    // Returning here hands the reader back to whatever is parsing the enclosing
                    // array or object.
                    return;
                }
            }
        }
    }
}
