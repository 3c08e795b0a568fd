/*
 * Reads two flags for an ability record from one JSON object and skips every other property.
 * Parsing stops at the object's closing token. Parse does not reset the flags first, so a flag
 * missing from the JSON keeps its prior value, which is false on a fresh instance. The shared
 * Empty instance is built lazily for records without this component.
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
    /// Values of a CoordinatedPositioningAbility record.
    /// </summary>
    public class CoordinatedPositioningAbilityComponent : GameDataComponent
    {
        private static CoordinatedPositioningAbilityComponent s_empty;
        /// <summary>
        /// Built on first read and reused, so every ability record that lacks this component shares
        /// one instance.
        /// </summary>
        public static CoordinatedPositioningAbilityComponent Empty
        {
            get
            {
                if (s_empty == null)
                {
                    s_empty = new CoordinatedPositioningAbilityComponent();
                    s_empty.InitEmptyComponent();
                }
                return s_empty;
            }
        }

        public CoordinatedPositioningAbilityComponent()
        {
        }

        /// <summary>
        /// Both flags default to false on a new instance because nothing sets them outside Parse.
        /// </summary>
        public bool TeleportToAbductionWaypoint { get; private set; }
        public bool UnlimitedAbductionRange { get; private set; }

        public override void Parse(JsonTextReader jsonReader)
        {
            while (jsonReader.Read())
            {
                if (jsonReader.TokenType == JsonToken.PropertyName)
                {
                    string propertyName = jsonReader.Value as string;
                    if (propertyName.Equals("TeleportToAbductionWaypoint"))
                    {
                        // bool.Parse accepts only "true" or "false", in any letter case; any other
                        // text throws FormatException.
                        TeleportToAbductionWaypoint = bool.Parse(jsonReader.ReadAsString());
                    }
                    else if (propertyName.Equals("UnlimitedAbductionRange"))
                    {
                        UnlimitedAbductionRange = bool.Parse(jsonReader.ReadAsString());
                    }
                    else
                    {
                        // Other properties are skipped whole, so unexpected data does not stop the
                        // flags from being read.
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
