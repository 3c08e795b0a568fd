/*
 * Holds the cast Duration for a cast speed record, read from JSON by Parse, while records with no
 * such component share the lazily built Empty instance.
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
    /// Values of a CastSpeed record.
    /// </summary>
    public class CastSpeedComponent : GameDataComponent
    {
        private static CastSpeedComponent s_empty;
        /// <summary>
        /// Built on first access through InitEmptyComponent, then returned as the same instance to
        /// every caller.
        /// </summary>
        public static CastSpeedComponent Empty
        {
            get
            {
                if (s_empty == null)
                {
                    s_empty = new CastSpeedComponent();
                    s_empty.InitEmptyComponent();
                }
                return s_empty;
            }
        }

        public CastSpeedComponent()
        {
        }

        public float Duration { get; private set; }

        /// <summary>
        /// No InitEmptyComponent call comes first here, so Duration is untouched when the data
        /// omits it and a fresh instance keeps 0; a value such as 1.25 becomes 1.25f.
        /// </summary>
        public override void Parse(JsonTextReader jsonReader)
        {
            while (jsonReader.Read())
            {
                if (jsonReader.TokenType == JsonToken.PropertyName)
                {
                    string propertyName = jsonReader.Value as string;
                    if (propertyName.Equals("Duration"))
                    {
                        Duration = (float)jsonReader.ReadAsDecimal().Value;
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
