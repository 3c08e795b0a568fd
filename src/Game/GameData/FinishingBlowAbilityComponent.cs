/*
 * Reads three float values for a finishing blow ability from one JSON object and skips any other
 * property. It has no references, so nothing needs to happen after parsing.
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
    /// Values of a FinishingBlowAbility record.
    /// </summary>
    public class FinishingBlowAbilityComponent : GameDataComponent
    {
        /// <summary>
        /// The shared empty instance is built through the base InitEmptyComponent, since none is
        /// defined here, so its three values stay 0.
        /// </summary>
        private static FinishingBlowAbilityComponent s_empty;
        public static FinishingBlowAbilityComponent Empty
        {
            get
            {
                if (s_empty == null)
                {
                    s_empty = new FinishingBlowAbilityComponent();
                    s_empty.InitEmptyComponent();
                }
                return s_empty;
            }
        }

        public FinishingBlowAbilityComponent()
        {
        }

        /// <summary>
        /// The data's numbers taken as they stand; this component does no range check, so a ratio
        /// outside 0 to 1 is stored unchanged.
        /// </summary>
        public float TargetHealthRatio { get; private set; }
        public float BaseDamageMultiplier { get; private set; }
        public float BonusDamageMultiplierPerPercent { get; private set; }

        public override void Parse(JsonTextReader jsonReader)
        {
            // Parse does not reset values first, so a field the record omits keeps whatever the
            // object already held, which is 0 on a new instance.
            while (jsonReader.Read())
            {
                if (jsonReader.TokenType == JsonToken.PropertyName)
                {
                    string propertyName = jsonReader.Value as string;
                    if (propertyName.Equals("TargetHealthRatio"))
                    {
                        // The decimal read from JSON is narrowed to float; a JSON null makes
                        // .Value throw.
                        TargetHealthRatio = (float)jsonReader.ReadAsDecimal().Value;
                    }
                    else if (propertyName.Equals("BaseDamageMultiplier"))
                    {
                        BaseDamageMultiplier = (float)jsonReader.ReadAsDecimal().Value;
                    }
                    else if (propertyName.Equals("BonusDamageMultiplierPerPercent"))
                    {
                        BonusDamageMultiplierPerPercent = (float)jsonReader.ReadAsDecimal().Value;
                    }
                    else
                    {
                        JsonUtilities.DiscardNextBlock(jsonReader);
                    }
                }
                else if (jsonReader.TokenType == JsonToken.EndObject)
                {
                    // Returns at the first EndObject, handing control back to the record parser.
                    return;
                }
            }
        }
    }
}
