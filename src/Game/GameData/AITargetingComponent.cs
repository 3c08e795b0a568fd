/*
 * Holds the one setting of an AI targeting node, the AutoTargetingType it filters targets with.
 * Parse fills it from JSON, or OverrideSetTargetingFilter sets it when a tree is built in code.
 * Empty is created on first read and then shared by every caller, so setting a filter on it would
 * change it for all of them.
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
    /// An AI decision tree targeting node: which targets it picks from.
    /// </summary>
    public class AITargetingComponent : GameDataComponent
    {
        private static AITargetingComponent s_empty;
        public static AITargetingComponent Empty
        {
            get
            {
                if (s_empty == null)
                {
                    s_empty = new AITargetingComponent();
                    s_empty.InitEmptyComponent();
                }
                return s_empty;
            }
        }

        public AITargetingComponent()
        {
        }

        /// <summary>
        /// Parse never resets this value. A node whose data has no TargetingFilter keeps its
        /// current value, which is the enum's zero value on a new object.
        /// </summary>
        public AutoTargetingType TargetingFilter { get; private set; }

        /// <summary>
        /// Used when a tree is built in code (custom AI) rather than parsed.
        /// </summary>
        public void OverrideSetTargetingFilter(AutoTargetingType targetingFilter)
        {
            TargetingFilter = targetingFilter;
        }

        public override void Parse(JsonTextReader jsonReader)
        {
            while (jsonReader.Read())
            {
                if (jsonReader.TokenType == JsonToken.PropertyName)
                {
                    string propertyName = jsonReader.Value as string;
                    if (propertyName.Equals("TargetingFilter"))
                    {
                        // The text must be the exact name or the number of an AutoTargetingType;
                        // Enum.Parse throws on anything else, including a null from ReadAsString.
                        TargetingFilter = (AutoTargetingType)Enum.Parse(typeof(AutoTargetingType), jsonReader.ReadAsString());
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
