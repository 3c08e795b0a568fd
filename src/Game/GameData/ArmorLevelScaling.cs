/*
 * Stores four level-scaling numbers for an armor rating, read from a JSON object.
 * AdjustArmorRating does no arithmetic itself: it passes this object (as ILevelScalingData), the
 * base value, ArmorAdjustment and the level to LevelScaling.AdjustValue, along with the optional
 * breakdown. IsEmpty tells callers whether any adjustment is configured.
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
    /// How an armor rating grows with the wearer's level.
    /// </summary>
    public class ArmorLevelScaling : GameDataStructure, ILevelScalingData
    {
        public ArmorLevelScaling()
        {
        }

        public int BaseLevel { get; private set; }
        public int LevelIncrement { get; private set; }
        public int MaxLevel { get; private set; }
        public float ArmorAdjustment { get; private set; }

        public bool IsEmpty
        {
            // Only ArmorAdjustment is checked, so a record with levels set but an adjustment of 0
            // still counts as empty. An exact float comparison means only a true 0 qualifies.
            get { return ArmorAdjustment == 0; }
        }

        /// <summary>
        /// The armor rating raised by ArmorAdjustment for every LevelIncrement levels the wearer
        /// is above BaseLevel (up to MaxLevel).
        /// </summary>
        public AdjustedValue AdjustArmorRating(AdjustedValue baseValue, int currentLevel, StatBreakdown breakdown = null)
        {
            // Passing this lets the helper read BaseLevel, LevelIncrement and MaxLevel itself.
            // CharacterClass.None is passed because the scaling does not depend on a class.
            return LevelScaling.AdjustValue(this, baseValue, ArmorAdjustment, currentLevel, CharacterClass.None, breakdown);
        }

        public override void Parse(JsonTextReader jsonReader)
        {
            while (jsonReader.Read())
            {
                if (jsonReader.TokenType == JsonToken.PropertyName)
                {
                    string propertyName = jsonReader.Value as string;
                    if (propertyName.Equals("BaseLevel"))
                    {
                        // ReadAsInt32 returns a nullable int; .Value throws
                        // InvalidOperationException if the JSON value is null.
                        BaseLevel = jsonReader.ReadAsInt32().Value;
                    }
                    else if (propertyName.Equals("LevelIncrement"))
                    {
                        LevelIncrement = jsonReader.ReadAsInt32().Value;
                    }
                    else if (propertyName.Equals("MaxLevel"))
                    {
                        MaxLevel = jsonReader.ReadAsInt32().Value;
                    }
                    else if (propertyName.Equals("ArmorAdjustment"))
                    {
                        // Read as decimal and then narrowed to float, so digits beyond float
                        // precision are lost.
                        ArmorAdjustment = (float)jsonReader.ReadAsDecimal().Value;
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
