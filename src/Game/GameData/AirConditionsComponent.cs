/*
 * Reads a weather condition's air condition kind, strength category and numeric strength from
 * JSON. Nothing here refers to other records, so there is no reference step. Keys absent from the
 * JSON keep the values the instance already holds, which for a new instance are the zero enum
 * values and 0.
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
    /// The air condition (dust, fog ...) a weather condition brings, and how strong it is.
    /// </summary>
    public class AirConditionsComponent : GameDataComponent
    {
        /// <summary>
        /// Built once on first access with the defaults set by InitEmptyComponent, and shared by
        /// all callers.
        /// </summary>
        private static AirConditionsComponent s_empty;
        public static AirConditionsComponent Empty
        {
            get
            {
                if (s_empty == null)
                {
                    s_empty = new AirConditionsComponent();
                    s_empty.InitEmptyComponent();
                }
                return s_empty;
            }
        }

        public AirConditionsComponent()
        {
        }

        public AirConditionType AirConditionType { get; private set; }
        public WeatherStrengthType AirConditionStrengthType { get; private set; }
        public float AirConditionsStrength { get; private set; }

        public override void Parse(JsonTextReader jsonReader)
        {
            while (jsonReader.Read())
            {
                if (jsonReader.TokenType == JsonToken.PropertyName)
                {
                    string propertyName = jsonReader.Value as string;
                    if (propertyName.Equals("AirConditionType"))
                    {
                        // Enum.Parse matches the member name case-sensitively and also accepts a
                        // numeric string. It throws on an unknown name or on null.
                        AirConditionType = (AirConditionType)Enum.Parse(typeof(AirConditionType), jsonReader.ReadAsString());
                    }
                    else if (propertyName.Equals("AirConditionStrengthType"))
                    {
                        AirConditionStrengthType = (WeatherStrengthType)Enum.Parse(typeof(WeatherStrengthType), jsonReader.ReadAsString());
                    }
                    else if (propertyName.Equals("AirConditionsStrength"))
                    {
                        // The number is read as a decimal and narrowed to float, so a value such
                        // as 0.1 becomes the nearest float. A JSON null throws at .Value.
                        AirConditionsStrength = (float)jsonReader.ReadAsDecimal().Value;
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
