/*
 * Holds the settings of a pulsed area attack read from JSON: how long it runs, the pulse interval
 * rate, whether each pulse takes one valid target, the pulse and linger effect names with the
 * linger effect's attach mode and point, and a scale flag. Parse walks the record's properties in
 * any order and converts each known one by its type. Every absent property keeps its default.
 * Empty is a lazily built shared instance that stands in for records without this part.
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
    /// Parsed part of a AttackPulsedAOE record: the values its record and references read.
    /// </summary>
    public class AttackPulsedAOEComponent : GameDataComponent
    {
        private static AttackPulsedAOEComponent s_empty;
        /// <summary>
        /// Built once on first access and then returned to every caller, so every caller gets the
        /// same object.
        /// </summary>
        public static AttackPulsedAOEComponent Empty
        {
            get
            {
                if (s_empty == null)
                {
                    s_empty = new AttackPulsedAOEComponent();
                    s_empty.InitEmptyComponent();
                }
                return s_empty;
            }
        }

        public AttackPulsedAOEComponent()
        {
        }

        public float Duration { get; private set; }
        public float PulseIntervalRate { get; private set; }
        public bool OneValidTargetPerPulse { get; private set; }
        public string PulsedVisualEffect { get; private set; }
        public string LingerVisualEffect { get; private set; }
        public EffectAttachMode LingerEffectAttachMode { get; private set; }
        public EffectAttachType LingerEffectAttachPoint { get; private set; }
        public bool Scale { get; private set; }

        public override void Parse(JsonTextReader jsonReader)
        {
            while (jsonReader.Read())
            {
                if (jsonReader.TokenType == JsonToken.PropertyName)
                {
                    string propertyName = jsonReader.Value as string;
                    if (propertyName.Equals("Duration"))
                    {
                        // Numbers come in as decimal and are narrowed to float. A JSON null makes
                        // .Value throw InvalidOperationException.
                        Duration = (float)jsonReader.ReadAsDecimal().Value;
                    }
                    else if (propertyName.Equals("PulseIntervalRate"))
                    {
                        PulseIntervalRate = (float)jsonReader.ReadAsDecimal().Value;
                    }
                    else if (propertyName.Equals("OneValidTargetPerPulse"))
                    {
                        OneValidTargetPerPulse = bool.Parse(jsonReader.ReadAsString());
                    }
                    else if (propertyName.Equals("PulsedVisualEffect"))
                    {
                        PulsedVisualEffect = jsonReader.ReadAsString();
                    }
                    else if (propertyName.Equals("LingerVisualEffect"))
                    {
                        LingerVisualEffect = jsonReader.ReadAsString();
                    }
                    else if (propertyName.Equals("LingerEffectAttachMode"))
                    {
                        // Enum names must match exactly, including case. An unknown name throws
                        // ArgumentException and stops the parse.
                        LingerEffectAttachMode = (EffectAttachMode)Enum.Parse(typeof(EffectAttachMode), jsonReader.ReadAsString());
                    }
                    else if (propertyName.Equals("LingerEffectAttachPoint"))
                    {
                        LingerEffectAttachPoint = (EffectAttachType)Enum.Parse(typeof(EffectAttachType), jsonReader.ReadAsString());
                    }
                    else if (propertyName.Equals("Scale"))
                    {
                        Scale = bool.Parse(jsonReader.ReadAsString());
                    }
                    else
                    {
                        // Properties this class does not know are passed to
                        // JsonUtilities.DiscardNextBlock, and the loop goes on instead of
                        // stopping.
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
