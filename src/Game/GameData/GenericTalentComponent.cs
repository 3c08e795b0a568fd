/*
 * Parsed talent data: string-table keys for the name and description, an icon name, a category and
 * an array of ability-mod pairs. Parse fills it from JSON, and UpdateReferences then lets each
 * ability-mod pair resolve its own links. Empty is a lazily built shared instance with no text
 * keys and no mods.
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
    /// Parsed part of a GenericTalent record: the values its record and references read.
    /// </summary>
    public class GenericTalentComponent : GameDataComponent
    {
        private static GenericTalentComponent s_empty;
        /// <summary>
        /// Built on first access and returned on every later call, so all callers share one
        /// instance whose text keys are -1 and whose mod array is empty.
        /// </summary>
        public static GenericTalentComponent Empty
        {
            get
            {
                if (s_empty == null)
                {
                    s_empty = new GenericTalentComponent();
                    s_empty.InitEmptyComponent();
                }
                return s_empty;
            }
        }

        public GenericTalentComponent()
        {
        }

        /// <summary>
        /// Integer key into the Abilities string table. GetDisplayName passes it, and optionally a
        /// gender, to StringTableManager.GetText.
        /// </summary>
        public int DisplayName { get; private set; }
        public StringTableType DisplayNameStringTable { get { return StringTableType.Abilities; } }
        public string GetDisplayName() { return StringTableManager.GetText(DisplayNameStringTable, DisplayName); }
        public string GetDisplayName(Gender gender) { return StringTableManager.GetText(DisplayNameStringTable, DisplayName, gender); }
        public int Description { get; private set; }
        public StringTableType DescriptionStringTable { get { return StringTableType.Abilities; } }
        public string GetDescription() { return StringTableManager.GetText(DescriptionStringTable, Description); }
        public string GetDescription(Gender gender) { return StringTableManager.GetText(DescriptionStringTable, Description, gender); }
        public string Icon { get; private set; }
        public TalentCategory Category { get; private set; }
        public AbilityModPairStructure[] AbilityMods { get; private set; }

        public override void UpdateReferences(IGameDataProvider gameDataManager)
        {
            // Expects Parse or InitEmptyComponent to have run, since AbilityMods is null until
            // then. Each pair updates its own references with the same provider.
            for (int i = 0; i < AbilityMods.Length; ++i)
            {
                AbilityMods[i].UpdateReferences(gameDataManager);
            }
        }

        protected override void InitEmptyComponent()
        {
            // -1 marks "no text". Icon and Category are not reset here, so on a new component an
            // absent Icon stays null and an absent Category keeps the enum's zero value.
            DisplayName = -1;
            Description = -1;
            AbilityMods = new AbilityModPairStructure[0];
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
                        // ReadAsInt32 returns a nullable int, and .Value throws
                        // InvalidOperationException if the property holds JSON null.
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
                    else if (propertyName.Equals("Category"))
                    {
                        Category = (TalentCategory)Enum.Parse(typeof(TalentCategory), jsonReader.ReadAsString());
                    }
                    else if (propertyName.Equals("AbilityMods"))
                    {
                        // The whole array replaces the empty one set by InitEmptyComponent. Its
                        // elements' links are resolved later in UpdateReferences.
                        AbilityMods = GameDataObject.ParseArray<AbilityModPairStructure>(jsonReader);
                    }
                    else
                    {
                        JsonUtilities.DiscardNextBlock(jsonReader);
                    }
                }
                else if (jsonReader.TokenType == JsonToken.EndObject)
                {
                    // Returns at the EndObject that closes this component's object, leaving
                    // further reading to the caller.
                    return;
                }
            }
        }
    }
}
