/*
 * Holds fifteen float settings, filled from a JSON object by Parse: off-mesh navigation limits,
 * turning rates, shallow-water speed, stealth linger, party defog radius, tutorial spacing, cost
 * multipliers and automatic door closing. Parse matches each property name against the fifteen
 * known ones and stores the value as a float. Any other property is handed to DiscardNextBlock. A
 * shared Empty instance stands in when a GlobalGameSettingsGameData record has no such component,
 * and that record forwards each value through its own same-named property.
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
    /// Global movement, navigation, stealth and cost settings that are neither combat nor character rules.
    /// </summary>
    public class GlobalGameSettingsComponent : GameDataComponent
    {
        /// <summary>
        /// Backs Empty; it is null until Empty is first read.
        /// </summary>
        private static GlobalGameSettingsComponent s_empty;
        /// <summary>
        /// Built once on first access and then returned to every caller, so all records lacking
        /// this component share one instance; InitEmptyComponent runs on it before it is first
        /// handed out.
        /// </summary>
        public static GlobalGameSettingsComponent Empty
        {
            get
            {
                if (s_empty == null)
                {
                    s_empty = new GlobalGameSettingsComponent();
                    s_empty.InitEmptyComponent();
                }
                return s_empty;
            }
        }

        public GlobalGameSettingsComponent()
        {
        }

        /// <summary>
        /// Setters are private, so these values change only through Parse; a property absent from
        /// the JSON keeps its previous value, which is 0 on a newly constructed instance.
        /// </summary>
        public float OffMeshAreaMaxHorizontalDistance { get; private set; }
        public float OffMeshAreaMaxForwardDistance { get; private set; }
        public float OffMeshAreaMaxDestinationOffset { get; private set; }
        public float StationaryOutOfCombatRotationRate { get; private set; }
        public float StationaryInCombatRotationRate { get; private set; }
        public float MovingRotationRate { get; private set; }
        public float MovingSubtleRotationRate { get; private set; }
        public float MovingSubtleRotationThreshold { get; private set; }
        public float ShallowWaterSpeedMultiplier { get; private set; }
        public float StealthLingerDuration { get; private set; }
        public float PartyDefogRadius { get; private set; }
        public float MinimumTimeBetweenTutorials { get; private set; }
        public float ItemModCostMultiplier { get; private set; }
        public float TwoHandedCostMultiplier { get; private set; }
        public float AutomaticDoorCloseTime { get; private set; }

        public override void Parse(JsonTextReader jsonReader)
        {
            // Each Read advances one token; the loop ends at an EndObject token, or falls out when
            // the reader runs out of tokens.
            while (jsonReader.Read())
            {
                if (jsonReader.TokenType == JsonToken.PropertyName)
                {
                    string propertyName = jsonReader.Value as string;
                    // string.Equals is ordinal and case-sensitive, so "partydefogradius" would not
                    // match and would be discarded.
                    if (propertyName.Equals("OffMeshAreaMaxHorizontalDistance"))
                    {
                        // ReadAsDecimal reads the next token as a nullable decimal; if it is JSON
                        // null the nullable is empty and .Value throws InvalidOperationException.
                        // The decimal-to-float cast may round, e.g. 0.1m becomes the nearest
                        // float, about 0.100000001.
                        OffMeshAreaMaxHorizontalDistance = (float)jsonReader.ReadAsDecimal().Value;
                    }
                    else if (propertyName.Equals("OffMeshAreaMaxForwardDistance"))
                    {
                        OffMeshAreaMaxForwardDistance = (float)jsonReader.ReadAsDecimal().Value;
                    }
                    else if (propertyName.Equals("OffMeshAreaMaxDestinationOffset"))
                    {
                        OffMeshAreaMaxDestinationOffset = (float)jsonReader.ReadAsDecimal().Value;
                    }
                    else if (propertyName.Equals("StationaryOutOfCombatRotationRate"))
                    {
                        StationaryOutOfCombatRotationRate = (float)jsonReader.ReadAsDecimal().Value;
                    }
                    else if (propertyName.Equals("StationaryInCombatRotationRate"))
                    {
                        StationaryInCombatRotationRate = (float)jsonReader.ReadAsDecimal().Value;
                    }
                    else if (propertyName.Equals("MovingRotationRate"))
                    {
                        MovingRotationRate = (float)jsonReader.ReadAsDecimal().Value;
                    }
                    else if (propertyName.Equals("MovingSubtleRotationRate"))
                    {
                        MovingSubtleRotationRate = (float)jsonReader.ReadAsDecimal().Value;
                    }
                    else if (propertyName.Equals("MovingSubtleRotationThreshold"))
                    {
                        MovingSubtleRotationThreshold = (float)jsonReader.ReadAsDecimal().Value;
                    }
                    else if (propertyName.Equals("ShallowWaterSpeedMultiplier"))
                    {
                        ShallowWaterSpeedMultiplier = (float)jsonReader.ReadAsDecimal().Value;
                    }
                    else if (propertyName.Equals("StealthLingerDuration"))
                    {
                        StealthLingerDuration = (float)jsonReader.ReadAsDecimal().Value;
                    }
                    else if (propertyName.Equals("PartyDefogRadius"))
                    {
                        PartyDefogRadius = (float)jsonReader.ReadAsDecimal().Value;
                    }
                    else if (propertyName.Equals("MinimumTimeBetweenTutorials"))
                    {
                        MinimumTimeBetweenTutorials = (float)jsonReader.ReadAsDecimal().Value;
                    }
                    else if (propertyName.Equals("ItemModCostMultiplier"))
                    {
                        ItemModCostMultiplier = (float)jsonReader.ReadAsDecimal().Value;
                    }
                    else if (propertyName.Equals("TwoHandedCostMultiplier"))
                    {
                        TwoHandedCostMultiplier = (float)jsonReader.ReadAsDecimal().Value;
                    }
                    else if (propertyName.Equals("AutomaticDoorCloseTime"))
                    {
                        AutomaticDoorCloseTime = (float)jsonReader.ReadAsDecimal().Value;
                    }
                    else
                    {
                        // Unrecognized names have their value passed to DiscardNextBlock, so the
                        // next Read continues at the following property rather than inside the
                        // skipped value.
                        JsonUtilities.DiscardNextBlock(jsonReader);
                    }
                }
                else if (jsonReader.TokenType == JsonToken.EndObject)
                {
                    // Parse returns at the first EndObject token the loop reaches, leaving the
                    // reader positioned on it.
                    return;
                }
            }
        }
    }
}
