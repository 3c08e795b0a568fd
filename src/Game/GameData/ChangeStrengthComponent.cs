/*
 * Holds an integer ChangeValue and two Gui string-table ids, a display name and a format string,
 * read from one JSON object by Parse; each id has a plain lookup and a gendered one that passes
 * the Gender on to StringTableManager.GetText on every call.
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
    /// Parsed part of a ChangeStrength record: the values its record and references read.
    /// </summary>
    public class ChangeStrengthComponent : GameDataComponent
    {
        private static ChangeStrengthComponent s_empty;
        /// <summary>
        /// Created once on first access with both text ids at -1, then shared afterwards.
        /// </summary>
        public static ChangeStrengthComponent Empty
        {
            get
            {
                if (s_empty == null)
                {
                    s_empty = new ChangeStrengthComponent();
                    s_empty.InitEmptyComponent();
                }
                return s_empty;
            }
        }

        public ChangeStrengthComponent()
        {
        }

        /// <summary>
        /// Stored as read, with no range check, so negative values pass through unchanged.
        /// </summary>
        public int ChangeValue { get; private set; }
        public int DisplayName { get; private set; }
        public StringTableType DisplayNameStringTable { get { return StringTableType.Gui; } }
        public string GetDisplayName() { return StringTableManager.GetText(DisplayNameStringTable, DisplayName); }
        /// <summary>
        /// Uses the same id as GetDisplayName; only the Gender argument differs, and it is passed
        /// through to the lookup.
        /// </summary>
        public string GetDisplayName(Gender gender) { return StringTableManager.GetText(DisplayNameStringTable, DisplayName, gender); }
        public int FormatString { get; private set; }
        public StringTableType FormatStringStringTable { get { return StringTableType.Gui; } }
        public string GetFormatString() { return StringTableManager.GetText(FormatStringStringTable, FormatString); }
        public string GetFormatString(Gender gender) { return StringTableManager.GetText(FormatStringStringTable, FormatString, gender); }

        /// <summary>
        /// ChangeValue is not reset here, so a fresh instance that reads data without it keeps 0,
        /// while missing text ids read as -1.
        /// </summary>
        protected override void InitEmptyComponent()
        {
            DisplayName = -1;
            FormatString = -1;
        }

        /// <summary>
        /// The first EndObject ends the record; names other than the three known ones go to
        /// JsonUtilities.DiscardNextBlock, and a JSON null in a known field makes .Value throw.
        /// </summary>
        public override void Parse(JsonTextReader jsonReader)
        {
            // Values the data leaves out read as the empty record's.
            InitEmptyComponent();
            while (jsonReader.Read())
            {
                if (jsonReader.TokenType == JsonToken.PropertyName)
                {
                    string propertyName = jsonReader.Value as string;
                    if (propertyName.Equals("ChangeValue"))
                    {
                        ChangeValue = jsonReader.ReadAsInt32().Value;
                    }
                    else if (propertyName.Equals("DisplayName"))
                    {
                        DisplayName = jsonReader.ReadAsInt32().Value;
                    }
                    else if (propertyName.Equals("FormatString"))
                    {
                        FormatString = jsonReader.ReadAsInt32().Value;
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
