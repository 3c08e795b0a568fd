/*
 * Holds an AI decision tree's debug name, its class, and the string IDs of its display name and
 * description. The Get methods look these IDs up in the custom AI string table through
 * StringTableManager. Parse resets both IDs to -1 and then reads the values from JSON.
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
    /// Names of an AI decision tree and the class it is for; the party groups trees by class and shows the names when picking a script.
    /// </summary>
    public class AIDecisionTreeDataComponent : GameDataComponent
    {
        private static AIDecisionTreeDataComponent s_empty;
        public static AIDecisionTreeDataComponent Empty
        {
            get
            {
                if (s_empty == null)
                {
                    s_empty = new AIDecisionTreeDataComponent();
                    s_empty.InitEmptyComponent();
                }
                return s_empty;
            }
        }

        public AIDecisionTreeDataComponent()
        {
        }

        /// <summary>
        /// Plain text read straight from the data, not a string ID; it stays null when the data has
        /// none.
        /// </summary>
        public string DebugName { get; private set; }
        public CharacterClass CharacterClass { get; private set; }
        /// <summary>
        /// A string ID, not text: GetDisplayName turns it into text, and -1 marks a tree whose data
        /// gives no name.
        /// </summary>
        public int DisplayName { get; private set; }
        public StringTableType DisplayNameStringTable { get { return StringTableType.CustomAI; } }
        public string GetDisplayName() { return StringTableManager.GetText(DisplayNameStringTable, DisplayName); }
        public int Description { get; private set; }
        public StringTableType DescriptionStringTable { get { return StringTableType.CustomAI; } }
        public string GetDescription() { return StringTableManager.GetText(DescriptionStringTable, Description); }

        /// <summary>
        /// The description text; trees without one show the none text.
        /// </summary>
        public string GetDisplayDescription()
        {
            return GetDescription();
        }

        protected override void InitEmptyComponent()
        {
            // -1 stands for no string, and both IDs are reset here so that a parse without them
            // does not keep earlier values.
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
                    if (propertyName.Equals("DebugName"))
                    {
                        DebugName = jsonReader.ReadAsString();
                    }
                    else if (propertyName.Equals("CharacterClass"))
                    {
                        // Enum.Parse throws on a name that is not a CharacterClass member and also
                        // accepts a number given as text; without the property the class keeps its
                        // default value.
                        CharacterClass = (CharacterClass)Enum.Parse(typeof(CharacterClass), jsonReader.ReadAsString());
                    }
                    else if (propertyName.Equals("DisplayName"))
                    {
                        // ReadAsInt32 gives null for a JSON null and .Value then throws, so a
                        // DisplayName that is present must hold a number.
                        DisplayName = jsonReader.ReadAsInt32().Value;
                    }
                    else if (propertyName.Equals("Description"))
                    {
                        Description = jsonReader.ReadAsInt32().Value;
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
