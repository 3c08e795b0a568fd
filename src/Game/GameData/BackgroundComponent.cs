/*
 * Holds one character background: its type, three localized texts, an icon name and a skills list.
 * The texts are stored as integer string IDs and looked up in the Gui string table when asked for,
 * either neutral or for a given gender. Parse resets to the empty form and then reads JSON.
 * UpdateReferences afterwards lets each SkillValue resolve its references.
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
    /// Parsed part of a Background record: the values its record and references read.
    /// </summary>
    public class BackgroundComponent : GameDataComponent
    {
        private static BackgroundComponent s_empty;
        /// <summary>
        /// A single instance, set up by InitEmptyComponent on first access and then shared.
        /// </summary>
        public static BackgroundComponent Empty
        {
            get
            {
                if (s_empty == null)
                {
                    s_empty = new BackgroundComponent();
                    s_empty.InitEmptyComponent();
                }
                return s_empty;
            }
        }

        public BackgroundComponent()
        {
        }

        public Background Type { get; private set; }
        public int DisplayName { get; private set; }
        /// <summary>
        /// The table for all three texts is fixed in code as Gui. The data supplies only the IDs.
        /// </summary>
        public StringTableType DisplayNameStringTable { get { return StringTableType.Gui; } }
        /// <summary>
        /// The stored ID is passed unchanged. For -1, the empty value, the text is whatever
        /// StringTableManager returns for that ID.
        /// </summary>
        public string GetDisplayName() { return StringTableManager.GetText(DisplayNameStringTable, DisplayName); }
        public string GetDisplayName(Gender gender) { return StringTableManager.GetText(DisplayNameStringTable, DisplayName, gender); }
        public int SummaryText { get; private set; }
        public StringTableType SummaryTextStringTable { get { return StringTableType.Gui; } }
        public string GetSummaryText() { return StringTableManager.GetText(SummaryTextStringTable, SummaryText); }
        public string GetSummaryText(Gender gender) { return StringTableManager.GetText(SummaryTextStringTable, SummaryText, gender); }
        public int DescriptionText { get; private set; }
        public StringTableType DescriptionTextStringTable { get { return StringTableType.Gui; } }
        public string GetDescriptionText() { return StringTableManager.GetText(DescriptionTextStringTable, DescriptionText); }
        public string GetDescriptionText(Gender gender) { return StringTableManager.GetText(DescriptionTextStringTable, DescriptionText, gender); }
        public string Icon { get; private set; }
        public SkillValue[] SkillsList { get; private set; }

        /// <summary>
        /// The skills list is the only part holding references, so it is the only thing resolved
        /// here.
        /// </summary>
        public override void UpdateReferences(IGameDataProvider gameDataManager)
        {
            for (int i = 0; i < SkillsList.Length; ++i)
            {
                SkillsList[i].UpdateReferences(gameDataManager);
            }
        }

        /// <summary>
        /// -1 marks a text the record does not give. Type and Icon are not reset, so the empty
        /// component has the enum's zero value and a null icon.
        /// </summary>
        protected override void InitEmptyComponent()
        {
            DisplayName = -1;
            SummaryText = -1;
            DescriptionText = -1;
            SkillsList = new SkillValue[0];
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
                        // The background type arrives as its enum member name. An unknown name
                        // makes Enum.Parse throw ArgumentException.
                        Type = (Background)Enum.Parse(typeof(Background), jsonReader.ReadAsString());
                    }
                    else if (propertyName.Equals("DisplayName"))
                    {
                        // ReadAsInt32 yields a nullable int, so a JSON null makes .Value throw
                        // InvalidOperationException. A number such as 1204 is stored as the ID
                        // directly.
                        DisplayName = jsonReader.ReadAsInt32().Value;
                    }
                    else if (propertyName.Equals("SummaryText"))
                    {
                        SummaryText = jsonReader.ReadAsInt32().Value;
                    }
                    else if (propertyName.Equals("DescriptionText"))
                    {
                        DescriptionText = jsonReader.ReadAsInt32().Value;
                    }
                    else if (propertyName.Equals("Icon"))
                    {
                        Icon = jsonReader.ReadAsString();
                    }
                    else if (propertyName.Equals("SkillsList"))
                    {
                        // This replaces the zero-length array from InitEmptyComponent. The
                        // elements' references wait for UpdateReferences.
                        SkillsList = GameDataObject.ParseArray<SkillValue>(jsonReader);
                    }
                    else
                    {
                        JsonUtilities.DiscardNextBlock(jsonReader);
                    }
                }
                else if (jsonReader.TokenType == JsonToken.EndObject)
                {
                    // Reaching this object's closing brace ends the parse.
                    return;
                }
            }
        }
    }
}
