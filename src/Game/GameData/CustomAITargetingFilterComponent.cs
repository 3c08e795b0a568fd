/*
 * Holds a custom AI targeting filter's two display-string IDs and its auto-targeting type. The IDs
 * are row numbers in the CustomAI string table. The GetDisplayString and GetDisplayStringOld
 * helpers pass them, with or without a gender, to StringTableManager to get text. Parse sets both
 * IDs to -1, fills whatever properties the JSON has and skips the rest. There are no references to
 * resolve, so UpdateReferences is not overridden.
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
    /// Parsed part of a CustomAITargetingFilter record: the values its record and references read.
    /// </summary>
    public class CustomAITargetingFilterComponent : GameDataComponent
    {
        /// <summary>
        /// Shared instance behind Empty; it is created on the first read of Empty and reused after
        /// that.
        /// </summary>
        private static CustomAITargetingFilterComponent s_empty;
        public static CustomAITargetingFilterComponent Empty
        {
            get
            {
                if (s_empty == null)
                {
                    s_empty = new CustomAITargetingFilterComponent();
                    s_empty.InitEmptyComponent();
                }
                return s_empty;
            }
        }

        public CustomAITargetingFilterComponent()
        {
        }

        public int DisplayString { get; private set; }
        /// <summary>
        /// The table is fixed, so both IDs are always looked up in CustomAI.
        /// </summary>
        public StringTableType DisplayStringStringTable { get { return StringTableType.CustomAI; } }
        public string GetDisplayString() { return StringTableManager.GetText(DisplayStringStringTable, DisplayString); }
        public string GetDisplayString(Gender gender) { return StringTableManager.GetText(DisplayStringStringTable, DisplayString, gender); }
        public int DisplayStringOld { get; private set; }
        public StringTableType DisplayStringOldStringTable { get { return StringTableType.CustomAI; } }
        public string GetDisplayStringOld() { return StringTableManager.GetText(DisplayStringOldStringTable, DisplayStringOld); }
        public string GetDisplayStringOld(Gender gender) { return StringTableManager.GetText(DisplayStringOldStringTable, DisplayStringOld, gender); }
        /// <summary>
        /// InitEmptyComponent does not set this, so data that omits it leaves the enum's default
        /// value on a new instance.
        /// </summary>
        public AutoTargetingType TargetingFilter { get; private set; }

        protected override void InitEmptyComponent()
        {
            // An ID the data omits stays -1, and the text helpers then pass -1 to the string
            // table.
            DisplayString = -1;
            DisplayStringOld = -1;
        }

        public override void Parse(JsonTextReader jsonReader)
        {
            // Values the data leaves out read as the empty record's.
            InitEmptyComponent();
            while (jsonReader.Read())
            {
                if (jsonReader.TokenType == JsonToken.PropertyName)
                {
                    string propertyName = jsonReader.Value as string;
                    if (propertyName.Equals("DisplayString"))
                    {
                        // ReadAsInt32 returns null for a JSON null, and .Value then throws
                        // InvalidOperationException.
                        DisplayString = jsonReader.ReadAsInt32().Value;
                    }
                    else if (propertyName.Equals("DisplayStringOld"))
                    {
                        DisplayStringOld = jsonReader.ReadAsInt32().Value;
                    }
                    else if (propertyName.Equals("TargetingFilter"))
                    {
                        // Enum.Parse matches member names case-sensitively and throws
                        // ArgumentException for text that names no member.
                        TargetingFilter = (AutoTargetingType)Enum.Parse(typeof(AutoTargetingType), jsonReader.ReadAsString());
                    }
                    else
                    {
                        // Skipping the whole value keeps nested objects from ending the loop
                        // early.
                        JsonUtilities.DiscardNextBlock(jsonReader);
                    }
                }
                else if (jsonReader.TokenType == JsonToken.EndObject)
                {
                    // Returns at the component's own closing brace.
                    return;
                }
            }
        }
    }
}
