/*
 * Holds the cap on summons for a random summon attack, read from the MaxSummons property of the
 * record's JSON. Empty is one shared instance made on first access.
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
    /// Parsed part of a AttackSummonRandom record: the values its record and references read.
    /// </summary>
    public class AttackSummonRandomComponent : GameDataComponent
    {
        private static AttackSummonRandomComponent s_empty;
        public static AttackSummonRandomComponent Empty
        {
            get
            {
                if (s_empty == null)
                {
                    s_empty = new AttackSummonRandomComponent();
                    s_empty.InitEmptyComponent();
                }
                return s_empty;
            }
        }

        public AttackSummonRandomComponent()
        {
        }

        public int MaxSummons { get; private set; }

        public override void Parse(JsonTextReader jsonReader)
        {
            while (jsonReader.Read())
            {
                if (jsonReader.TokenType == JsonToken.PropertyName)
                {
                    string propertyName = jsonReader.Value as string;
                    if (propertyName.Equals("MaxSummons"))
                    {
                        // ReadAsInt32 yields an int?, and .Value throws InvalidOperationException
                        // when the data holds null. An absent property leaves MaxSummons at 0.
                        MaxSummons = jsonReader.ReadAsInt32().Value;
                    }
                    else
                    {
                        JsonUtilities.DiscardNextBlock(jsonReader);
                    }
                }
                else if (jsonReader.TokenType == JsonToken.EndObject)
                {
                    // Parsing ends at the first EndObject, which closes this record's object.
                    return;
                }
            }
        }
    }
}
