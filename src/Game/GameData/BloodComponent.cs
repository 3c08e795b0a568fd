/*
 * Holds three text values from a Blood record, one each for slash, pierce and crush, which Parse
 * reads from JSON.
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
    /// Values of a Blood record.
    /// </summary>
    public class BloodComponent : GameDataComponent
    {
        private static BloodComponent s_empty;
        /// <summary>
        /// Built on the first read and then returned to every caller.
        /// </summary>
        public static BloodComponent Empty
        {
            get
            {
                if (s_empty == null)
                {
                    s_empty = new BloodComponent();
                    s_empty.InitEmptyComponent();
                }
                return s_empty;
            }
        }

        public BloodComponent()
        {
        }

        public string SlashEffect { get; private set; }
        public string PierceEffect { get; private set; }
        public string CrushEffect { get; private set; }

        /// <summary>
        /// Values are not cleared first, so an effect the data omits stays null on a new instance.
        /// </summary>
        public override void Parse(JsonTextReader jsonReader)
        {
            while (jsonReader.Read())
            {
                if (jsonReader.TokenType == JsonToken.PropertyName)
                {
                    string propertyName = jsonReader.Value as string;
                    if (propertyName.Equals("SlashEffect"))
                    {
                        // ReadAsString returns null for a JSON null, so an effect can be null even
                        // when its name is present.
                        SlashEffect = jsonReader.ReadAsString();
                    }
                    else if (propertyName.Equals("PierceEffect"))
                    {
                        PierceEffect = jsonReader.ReadAsString();
                    }
                    else if (propertyName.Equals("CrushEffect"))
                    {
                        CrushEffect = jsonReader.ReadAsString();
                    }
                    else
                    {
                        // Other names go to JsonUtilities.DiscardNextBlock and set nothing.
                        JsonUtilities.DiscardNextBlock(jsonReader);
                    }
                }
                else if (jsonReader.TokenType == JsonToken.EndObject)
                {
                    // Parsing ends at the first EndObject seen in this loop.
                    return;
                }
            }
        }
    }
}
