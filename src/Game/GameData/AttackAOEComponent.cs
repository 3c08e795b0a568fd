/*
 * Holds the two settings of an area attack, the blast radius and the primary-target exclusion,
 * filled by Parse from a JSON object until its EndObject. Empty supplies one shared default
 * instance, built once through InitEmptyComponent, for records that have no such component.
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
    /// The area of an area attack: its blast radius and whether the primary target is spared.
    /// </summary>
    public class AttackAOEComponent : GameDataComponent
    {
        private static AttackAOEComponent s_empty;
        public static AttackAOEComponent Empty
        {
            get
            {
                // Built on the first read; every later caller gets the same object.
                if (s_empty == null)
                {
                    s_empty = new AttackAOEComponent();
                    s_empty.InitEmptyComponent();
                }
                return s_empty;
            }
        }

        public AttackAOEComponent()
        {
        }

        public float BlastRadius { get; private set; }
        public bool ExcludePrimaryTarget { get; private set; }

        public override void Parse(JsonTextReader jsonReader)
        {
            while (jsonReader.Read())
            {
                if (jsonReader.TokenType == JsonToken.PropertyName)
                {
                    string propertyName = jsonReader.Value as string;
                    if (propertyName.Equals("BlastRadius"))
                    {
                        // Read as a nullable decimal and narrowed to float; a null JSON value
                        // makes .Value throw.
                        BlastRadius = (float)jsonReader.ReadAsDecimal().Value;
                    }
                    else if (propertyName.Equals("ExcludePrimaryTarget"))
                    {
                        // bool.Parse accepts True or False in any letter case; any other text
                        // throws FormatException.
                        ExcludePrimaryTarget = bool.Parse(jsonReader.ReadAsString());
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
