/*
 * Holds the melee values of an attack record, an engagement radius and an unarmed flag, which
 * Parse fills from the record's JSON. Empty gives one shared instance, built on first access, for
 * callers that have no melee data.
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
    /// Parsed part of a AttackMelee record: the values its record and references read.
    /// </summary>
    public class AttackMeleeComponent : GameDataComponent
    {
        private static AttackMeleeComponent s_empty;
        public static AttackMeleeComponent Empty
        {
            get
            {
                if (s_empty == null)
                {
                    s_empty = new AttackMeleeComponent();
                    s_empty.InitEmptyComponent();
                }
                return s_empty;
            }
        }

        public AttackMeleeComponent()
        {
        }

        public float EngagementRadius { get; private set; }
        public bool IsUnarmed { get; private set; }

        public override void Parse(JsonTextReader jsonReader)
        {
            while (jsonReader.Read())
            {
                if (jsonReader.TokenType == JsonToken.PropertyName)
                {
                    string propertyName = jsonReader.Value as string;
                    if (propertyName.Equals("EngagementRadius"))
                    {
                        // ReadAsDecimal returns null for a JSON null, and .Value then throws
                        // InvalidOperationException. A value such as 2.5 reaches the float as 2.5.
                        EngagementRadius = (float)jsonReader.ReadAsDecimal().Value;
                    }
                    else if (propertyName.Equals("IsUnarmed"))
                    {
                        // bool.Parse takes "true" or "false" in any letter case and throws
                        // FormatException for anything else.
                        IsUnarmed = bool.Parse(jsonReader.ReadAsString());
                    }
                    else
                    {
                        JsonUtilities.DiscardNextBlock(jsonReader);
                    }
                }
                else if (jsonReader.TokenType == JsonToken.EndObject)
                {
                    // Returns on the record's closing brace. A property absent from the JSON keeps
                    // its default of 0 or false.
                    return;
                }
            }
        }
    }
}
