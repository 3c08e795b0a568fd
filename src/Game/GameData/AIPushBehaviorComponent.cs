/*
 * Reads the JSON object of one AI behaviour node and keeps only its BehaviorType, turning the
 * stored name into an AIBehaviorType value. Every other property is skipped. Empty supplies one
 * shared instance, built on first use.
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
    /// Data of an AI behaviour node that pushes another behaviour (of BehaviorType) onto the stack.
    /// </summary>
    public class AIPushBehaviorComponent : GameDataComponent
    {
        private static AIPushBehaviorComponent s_empty;
        /// <summary>
        /// The instance is created once, and later reads return that same object.
        /// </summary>
        public static AIPushBehaviorComponent Empty
        {
            get
            {
                if (s_empty == null)
                {
                    s_empty = new AIPushBehaviorComponent();
                    s_empty.InitEmptyComponent();
                }
                return s_empty;
            }
        }

        public AIPushBehaviorComponent()
        {
        }

        public AIBehaviorType BehaviorType { get; private set; }

        public override void Parse(JsonTextReader jsonReader)
        {
            while (jsonReader.Read())
            {
                if (jsonReader.TokenType == JsonToken.PropertyName)
                {
                    string propertyName = jsonReader.Value as string;
                    // The match is ordinal and case-sensitive. If the property is absent,
                    // BehaviorType keeps the enum's zero value.
                    if (propertyName.Equals("BehaviorType"))
                    {
                        // Enum.Parse is called without ignoreCase, so the name must match a member
                        // exactly (a numeric string also parses). An unknown name throws
                        // ArgumentException and a JSON null throws ArgumentNullException, which
                        // ends the parse.
                        BehaviorType = (AIBehaviorType)Enum.Parse(typeof(AIBehaviorType), jsonReader.ReadAsString());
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
