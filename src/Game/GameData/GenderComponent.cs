/*
 * Holds a gender type and a string-table ID for its display name, both read from JSON. Parse first
 * sets DisplayName to -1, so a record without "DisplayName" keeps -1. The display-name methods
 * pass that -1 to StringTableManager unchanged. Type is not reset and stays at Gender's default
 * when absent. Both display-name methods read from the Gui table, and the overload taking a Gender
 * passes it on to the lookup.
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
    /// Values of a Gender record.
    /// </summary>
    public class GenderComponent : GameDataComponent
    {
        /// <summary>
        /// Created on first read and shared by every caller after that.
        /// </summary>
        private static GenderComponent s_empty;
        public static GenderComponent Empty
        {
            get
            {
                if (s_empty == null)
                {
                    s_empty = new GenderComponent();
                    s_empty.InitEmptyComponent();
                }
                return s_empty;
            }
        }

        public GenderComponent()
        {
        }

        public Gender Type { get; private set; }
        public int DisplayName { get; private set; }
        /// <summary>
        /// Fixed to the Gui table; it is not read from data.
        /// </summary>
        public StringTableType DisplayNameStringTable { get { return StringTableType.Gui; } }
        public string GetDisplayName() { return StringTableManager.GetText(DisplayNameStringTable, DisplayName); }
        public string GetDisplayName(Gender gender) { return StringTableManager.GetText(DisplayNameStringTable, DisplayName, gender); }

        protected override void InitEmptyComponent()
        {
            // -1 is the ID used when the record gives no display name; Type is left untouched.
            DisplayName = -1;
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
                    if (propertyName.Equals("Type"))
                    {
                        // An unknown gender name makes Enum.Parse throw instead of leaving the
                        // default.
                        Type = (Gender)Enum.Parse(typeof(Gender), jsonReader.ReadAsString());
                    }
                    else if (propertyName.Equals("DisplayName"))
                    {
                        // A JSON null here makes .Value throw InvalidOperationException.
                        DisplayName = jsonReader.ReadAsInt32().Value;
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
