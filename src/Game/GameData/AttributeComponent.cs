/*
 * Holds an attribute's type, its display name and description as string table IDs, an icon name
 * and a linked glossary entry. Before reading JSON, Parse resets the IDs to -1 and the glossary
 * link to the empty entry. UpdateReferences later swaps GlossaryEntryID for the entry the provider
 * returns. The name and description getters look up text in the Gui string table through
 * StringTableManager, passing the stored ID.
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
    /// Values of a Attribute record.
    /// </summary>
    public class AttributeComponent : GameDataComponent
    {
        private static AttributeComponent s_empty;
        public static AttributeComponent Empty
        {
            get
            {
                if (s_empty == null)
                {
                    s_empty = new AttributeComponent();
                    s_empty.InitEmptyComponent();
                }
                return s_empty;
            }
        }

        public AttributeComponent()
        {
        }

        public AttributeType Type { get; private set; }
        /// <summary>
        /// A numeric string ID, not text. It is -1 when the data gives none.
        /// </summary>
        public int DisplayName { get; private set; }
        public StringTableType DisplayNameStringTable { get { return StringTableType.Gui; } }
        public string GetDisplayName() { return StringTableManager.GetText(DisplayNameStringTable, DisplayName); }
        /// <summary>
        /// Same lookup as the no-argument overload, but with the gender passed to GetText.
        /// Description has no gendered overload.
        /// </summary>
        public string GetDisplayName(Gender gender) { return StringTableManager.GetText(DisplayNameStringTable, DisplayName, gender); }
        public int Description { get; private set; }
        public StringTableType DescriptionStringTable { get { return StringTableType.Gui; } }
        public string GetDescription() { return StringTableManager.GetText(DescriptionStringTable, Description); }
        public string Icon { get; private set; }
        public GlossaryEntryGameData GlossaryEntry { get; private set; }
        public Guid GlossaryEntryID { get; private set; }

        public override void UpdateReferences(IGameDataProvider gameDataManager)
        {
            // The as cast turns both an unknown ID and a record of another type into null, and
            // either case falls back to GlossaryEntryGameData.Empty.
            GlossaryEntry = gameDataManager.GetGameDataObject(GlossaryEntryID) as GlossaryEntryGameData;
            if (GlossaryEntry == null)
            {
                GlossaryEntry = GlossaryEntryGameData.Empty;
            }
        }

        protected override void InitEmptyComponent()
        {
            // -1 marks a missing string ID, and a record that omits DisplayName or Description
            // keeps it.
            DisplayName = -1;
            Description = -1;
            GlossaryEntry = GlossaryEntryGameData.Empty;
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
                        Type = (AttributeType)Enum.Parse(typeof(AttributeType), jsonReader.ReadAsString());
                    }
                    else if (propertyName.Equals("DisplayName"))
                    {
                        DisplayName = jsonReader.ReadAsInt32().Value;
                    }
                    else if (propertyName.Equals("Description"))
                    {
                        Description = jsonReader.ReadAsInt32().Value;
                    }
                    else if (propertyName.Equals("Icon"))
                    {
                        Icon = jsonReader.ReadAsString();
                    }
                    else if (propertyName.Equals("GlossaryEntryID"))
                    {
                        // new Guid throws FormatException for malformed text. The ID becomes
                        // GlossaryEntry only when UpdateReferences runs.
                        GlossaryEntryID = new Guid(jsonReader.ReadAsString());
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
