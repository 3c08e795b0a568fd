/*
 * Holds one value for a horizontal ranged attack, the projectile height, which Parse reads from
 * JSON. Empty is a shared instance built on first use for records without this part.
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
    /// Parsed part of a AttackRangedHorizontal record: the values its record and references read.
    /// </summary>
    public class AttackRangedHorizontalComponent : GameDataComponent
    {
        private static AttackRangedHorizontalComponent s_empty;
        public static AttackRangedHorizontalComponent Empty
        {
            get
            {
                if (s_empty == null)
                {
                    s_empty = new AttackRangedHorizontalComponent();
                    s_empty.InitEmptyComponent();
                }
                return s_empty;
            }
        }

        public AttackRangedHorizontalComponent()
        {
        }

        public float ProjectileHeight { get; private set; }

        public override void Parse(JsonTextReader jsonReader)
        {
            while (jsonReader.Read())
            {
                if (jsonReader.TokenType == JsonToken.PropertyName)
                {
                    string propertyName = jsonReader.Value as string;
                    if (propertyName.Equals("ProjectileHeight"))
                    {
                        // The decimal from the data is narrowed to float, and a JSON null throws
                        // InvalidOperationException at .Value. If the property is absent, the
                        // height stays 0.
                        ProjectileHeight = (float)jsonReader.ReadAsDecimal().Value;
                    }
                    else
                    {
                        // Other properties are handed to JsonUtilities.DiscardNextBlock and do not
                        // change ProjectileHeight.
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
