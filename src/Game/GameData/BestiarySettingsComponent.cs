/*
 * Reads one integer, LevelScalingThresholdModifier, from a bestiary settings record.
 * BestiarySettingsGameData exposes it through its own property once this component is linked.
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
    /// Bestiary settings: how many levels above a creature's base level its ability unlocks are still listed.
    /// </summary>
    public class BestiarySettingsComponent : GameDataComponent
    {
        private static BestiarySettingsComponent s_empty;
        /// <summary>
        /// Shared instance used when a settings record has no component of this type, built on the
        /// first read.
        /// </summary>
        public static BestiarySettingsComponent Empty
        {
            get
            {
                if (s_empty == null)
                {
                    s_empty = new BestiarySettingsComponent();
                    s_empty.InitEmptyComponent();
                }
                return s_empty;
            }
        }

        public BestiarySettingsComponent()
        {
        }

        public int LevelScalingThresholdModifier { get; private set; }

        /// <summary>
        /// Nothing is reset before reading, so the modifier stays 0 on a new instance if the data
        /// omits it. A JSON null throws at .Value.
        /// </summary>
        public override void Parse(JsonTextReader jsonReader)
        {
            while (jsonReader.Read())
            {
                if (jsonReader.TokenType == JsonToken.PropertyName)
                {
                    string propertyName = jsonReader.Value as string;
                    if (propertyName.Equals("LevelScalingThresholdModifier"))
                    {
                        LevelScalingThresholdModifier = jsonReader.ReadAsInt32().Value;
                    }
                    else
                    {
                        // Any other property is handed to JsonUtilities.DiscardNextBlock and
                        // leaves the modifier unchanged.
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
