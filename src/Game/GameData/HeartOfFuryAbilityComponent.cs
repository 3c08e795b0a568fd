/*
 * Carries one number, the fury area radius, parsed from a JSON object; unknown properties are
 * discarded, and Parse returns at the first EndObject.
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
    /// Parsed part of a HeartOfFuryAbility record: the values its record and references read.
    /// </summary>
    public class HeartOfFuryAbilityComponent : GameDataComponent
    {
        private static HeartOfFuryAbilityComponent s_empty;
        public static HeartOfFuryAbilityComponent Empty
        {
            get
            {
                if (s_empty == null)
                {
                    // Created once and reused; FuryAoeRadius is never assigned for it, so it reads
                    // 0.
                    s_empty = new HeartOfFuryAbilityComponent();
                    s_empty.InitEmptyComponent();
                }
                return s_empty;
            }
        }

        public HeartOfFuryAbilityComponent()
        {
        }

        public float FuryAoeRadius { get; private set; }

        public override void Parse(JsonTextReader jsonReader)
        {
            // Read returns false at the end of input, which also ends the loop.
            while (jsonReader.Read())
            {
                if (jsonReader.TokenType == JsonToken.PropertyName)
                {
                    string propertyName = jsonReader.Value as string;
                    if (propertyName.Equals("FuryAoeRadius"))
                    {
                        // Read as decimal and narrowed to float: 2.5 stays exactly 2.5, while a
                        // value like 0.1 becomes the nearest float. A JSON null makes .Value throw
                        // InvalidOperationException.
                        FuryAoeRadius = (float)jsonReader.ReadAsDecimal().Value;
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
