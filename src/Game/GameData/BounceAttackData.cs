/*
 * Reads an attack's bounce settings (a count, a reach, a damage multiplier and an enemies-only
 * flag) from one JSON object in Parse, the only place they can be set; fields the object omits
 * keep their defaults of 0, 0, 0 and false, since nothing resets them first.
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
    /// How an attack bounces: how many times, how far each bounce reaches, the damage multiplier per bounce and whether it only bounces at enemies.
    /// </summary>
    public class BounceAttackData : GameDataStructure
    {
        public BounceAttackData()
        {
        }

        public int Bounces { get; private set; }
        public float Range { get; private set; }
        public float Multiplier { get; private set; }
        public bool AlwaysBounceAtEnemies { get; private set; }

        /// <summary>
        /// Reads tokens until the first EndObject, so a leading StartObject falls through both
        /// branches and is passed over; a known name reads the next value, and any other name goes
        /// to JsonUtilities.DiscardNextBlock.
        /// </summary>
        public override void Parse(JsonTextReader jsonReader)
        {
            while (jsonReader.Read())
            {
                if (jsonReader.TokenType == JsonToken.PropertyName)
                {
                    string propertyName = jsonReader.Value as string;
                    if (propertyName.Equals("Bounces"))
                    {
                        Bounces = jsonReader.ReadAsInt32().Value;
                    }
                    else if (propertyName.Equals("Range"))
                    {
                        // Read as decimal and then narrowed to float, so 2.5 gives 2.5f and an
                        // integer token such as 4 gives 4f; a JSON null makes .Value throw.
                        Range = (float)jsonReader.ReadAsDecimal().Value;
                    }
                    else if (propertyName.Equals("Multiplier"))
                    {
                        Multiplier = (float)jsonReader.ReadAsDecimal().Value;
                    }
                    else if (propertyName.Equals("AlwaysBounceAtEnemies"))
                    {
                        AlwaysBounceAtEnemies = bool.Parse(jsonReader.ReadAsString());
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
