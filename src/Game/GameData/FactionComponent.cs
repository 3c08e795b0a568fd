/*
 * Reads a faction's string table indices, icon names and two integers from a JSON record. Parse
 * first sets both text indices to -1, then overwrites each field whose property name matches and
 * skips the rest. Display text comes from the Factions string table through the stored index and
 * the reader's gender. The component holds no references, so nothing has to be resolved after
 * parsing.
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
    /// Values of a Faction record.
    /// </summary>
    public class FactionComponent : GameDataComponent
    {
        private static FactionComponent s_empty;
        public static FactionComponent Empty
        {
            get
            {
                if (s_empty == null)
                {
                    s_empty = new FactionComponent();
                    s_empty.InitEmptyComponent();
                }
                return s_empty;
            }
        }

        public FactionComponent()
        {
        }

        /// <summary>
        /// An index into the Factions string table, not text; GetDisplayName turns it into a
        /// string.
        /// </summary>
        public int DisplayName { get; private set; }
        public StringTableType DisplayNameStringTable { get { return StringTableType.Factions; } }
        /// <summary>
        /// The lookup uses the fixed Factions table, the stored index and the given gender, so the
        /// same faction can read differently by gender.
        /// </summary>
        public string GetDisplayName(Gender gender) { return StringTableManager.GetText(DisplayNameStringTable, DisplayName, gender); }
        public int Description { get; private set; }
        public StringTableType DescriptionStringTable { get { return StringTableType.Factions; } }
        /// <summary>
        /// Both icon names are plain strings taken as they stand; a record without them leaves them
        /// null.
        /// </summary>
        public string Icon { get; private set; }
        public string IconRound { get; private set; }
        public int Positive { get; private set; }
        public int Negative { get; private set; }

        protected override void InitEmptyComponent()
        {
            // -1 is what a record without a DisplayName or Description keeps; Icon, Positive and
            // Negative get no such default.
            DisplayName = -1;
            Description = -1;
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
                    if (propertyName.Equals("DisplayName"))
                    {
                        DisplayName = jsonReader.ReadAsInt32().Value;
                    }
                    else if (propertyName.Equals("Description"))
                    {
                        Description = jsonReader.ReadAsInt32().Value;
                    }
                    else if (propertyName.Equals("Icon"))
                    {
                        // ReadAsString returns null for a JSON null, so Icon can be null even when
                        // the property is present.
                        Icon = jsonReader.ReadAsString();
                    }
                    else if (propertyName.Equals("IconRound"))
                    {
                        IconRound = jsonReader.ReadAsString();
                    }
                    else if (propertyName.Equals("Positive"))
                    {
                        // ReadAsInt32().Value throws when the JSON value is null.
                        Positive = jsonReader.ReadAsInt32().Value;
                    }
                    else if (propertyName.Equals("Negative"))
                    {
                        Negative = jsonReader.ReadAsInt32().Value;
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
