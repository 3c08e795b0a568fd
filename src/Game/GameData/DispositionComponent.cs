/*
 * Holds a disposition's GUI display-name ID and the name of its circular icon, both read from
 * JSON. Parse sets the name ID to -1, fills the two properties the data has and skips all others.
 * The display text is reached only through the helper that takes a gender, which looks the ID up
 * in the Gui string table. There are no references to resolve.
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
    /// Values of a Disposition record.
    /// </summary>
    public class DispositionComponent : GameDataComponent
    {
        /// <summary>
        /// Shared instance behind Empty; it is created on the first read of Empty and reused after
        /// that.
        /// </summary>
        private static DispositionComponent s_empty;
        public static DispositionComponent Empty
        {
            get
            {
                if (s_empty == null)
                {
                    s_empty = new DispositionComponent();
                    s_empty.InitEmptyComponent();
                }
                return s_empty;
            }
        }

        public DispositionComponent()
        {
        }

        public int DisplayName { get; private set; }
        public StringTableType DisplayNameStringTable { get { return StringTableType.Gui; } }
        public string GetDisplayName(Gender gender) { return StringTableManager.GetText(DisplayNameStringTable, DisplayName, gender); }
        /// <summary>
        /// InitEmptyComponent does not reset this, so an omitted icon keeps its earlier value,
        /// which is null on a new instance.
        /// </summary>
        public string CircularIcon { get; private set; }

        protected override void InitEmptyComponent()
        {
            // Only the name ID is reset, so an omitted DisplayName reads -1.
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
                    if (propertyName.Equals("DisplayName"))
                    {
                        // ReadAsInt32 returns null for a JSON null, and .Value then throws.
                        DisplayName = jsonReader.ReadAsInt32().Value;
                    }
                    else if (propertyName.Equals("CircularIcon"))
                    {
                        // Stored as the raw string; a JSON null leaves it null.
                        CircularIcon = jsonReader.ReadAsString();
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
