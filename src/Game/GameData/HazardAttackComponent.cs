/*
 * Stores the trap prefab name of a hazard attack, which Parse reads as a string from a JSON
 * object; every other property is discarded, and Parse returns at the first EndObject.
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
    /// Parsed part of a HazardAttack record: the values its record and references read.
    /// </summary>
    public class HazardAttackComponent : GameDataComponent
    {
        private static HazardAttackComponent s_empty;
        public static HazardAttackComponent Empty
        {
            get
            {
                if (s_empty == null)
                {
                    // Cached on first read; TrapPrefab has a private setter that only Parse
                    // assigns, so the shared instance's TrapPrefab is null.
                    s_empty = new HazardAttackComponent();
                    s_empty.InitEmptyComponent();
                }
                return s_empty;
            }
        }

        public HazardAttackComponent()
        {
        }

        public string TrapPrefab { get; private set; }

        public override void Parse(JsonTextReader jsonReader)
        {
            while (jsonReader.Read())
            {
                if (jsonReader.TokenType == JsonToken.PropertyName)
                {
                    string propertyName = jsonReader.Value as string;
                    if (propertyName.Equals("TrapPrefab"))
                    {
                        // ReadAsString keeps a JSON null as null, so callers may receive null here
                        // as well as from the empty instance.
                        TrapPrefab = jsonReader.ReadAsString();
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
