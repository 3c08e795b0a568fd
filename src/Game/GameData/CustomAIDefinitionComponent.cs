/*
 * Holds one custom AI definition: display, old display and description string ids, the character
 * classes it supports, and its list of conditional rules. Parse reads the JSON object and hands
 * each rule to CustomAIConditionalActionSet through ParseArray. UpdateReferences then resolves the
 * class ids into objects and asks every rule to resolve its own references. Parse calls
 * InitEmptyComponent first, so the lists and the array are non-null after parsing. The constructor
 * sets nothing, so Parse or the Empty path must come before UpdateReferences.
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
    /// Parsed part of a CustomAIDefinition record: the values its record and references read.
    /// </summary>
    public class CustomAIDefinitionComponent : GameDataComponent
    {
        private static CustomAIDefinitionComponent s_empty;
        /// <summary>
        /// Shared instance with the three string ids at -1 and no classes or rules.
        /// </summary>
        public static CustomAIDefinitionComponent Empty
        {
            get
            {
                if (s_empty == null)
                {
                    s_empty = new CustomAIDefinitionComponent();
                    s_empty.InitEmptyComponent();
                }
                return s_empty;
            }
        }

        public CustomAIDefinitionComponent()
        {
        }

        public int DisplayName { get; private set; }
        public StringTableType DisplayNameStringTable { get { return StringTableType.CustomAI; } }
        /// <summary>
        /// All three strings come from the CustomAI string table, and each has a plain and a
        /// gendered lookup.
        /// </summary>
        public string GetDisplayName() { return StringTableManager.GetText(DisplayNameStringTable, DisplayName); }
        public string GetDisplayName(Gender gender) { return StringTableManager.GetText(DisplayNameStringTable, DisplayName, gender); }
        public int DisplayNameOld { get; private set; }
        public StringTableType DisplayNameOldStringTable { get { return StringTableType.CustomAI; } }
        public string GetDisplayNameOld() { return StringTableManager.GetText(DisplayNameOldStringTable, DisplayNameOld); }
        public string GetDisplayNameOld(Gender gender) { return StringTableManager.GetText(DisplayNameOldStringTable, DisplayNameOld, gender); }
        public int Description { get; private set; }
        public StringTableType DescriptionStringTable { get { return StringTableType.CustomAI; } }
        public string GetDescription() { return StringTableManager.GetText(DescriptionStringTable, Description); }
        public string GetDescription(Gender gender) { return StringTableManager.GetText(DescriptionStringTable, Description, gender); }
        public List<CharacterClassGameData> SupportedClasses { get; private set; }
        public List<Guid> SupportedClassesIDs { get; private set; }
        /// <summary>
        /// Each entry carries its own condition and action entries, which are resolved through that
        /// entry's UpdateReferences.
        /// </summary>
        public CustomAIConditionalActionSet[] ConditionalActionSets { get; private set; }

        public override void UpdateReferences(IGameDataProvider gameDataManager)
        {
            // Class ids that do not resolve to a CharacterClassGameData are dropped: ids [X, Y]
            // with Y unknown leave one supported class. The list is rebuilt on every call.
            SupportedClasses = new List<CharacterClassGameData>(SupportedClassesIDs.Count);
            for (int i = 0; i < SupportedClassesIDs.Count; ++i)
            {
                CharacterClassGameData gameDataObject = gameDataManager.GetGameDataObject(SupportedClassesIDs[i]) as CharacterClassGameData;
                if (gameDataObject != null)
                {
                    SupportedClasses.Add(gameDataObject);
                }
            }
            // Runs after the class list. Each rule, and then each of its condition and action
            // entries, swaps its ids for objects or for Empty fallbacks.
            for (int i = 0; i < ConditionalActionSets.Length; ++i)
            {
                ConditionalActionSets[i].UpdateReferences(gameDataManager);
            }
        }

        protected override void InitEmptyComponent()
        {
            DisplayName = -1;
            DisplayNameOld = -1;
            Description = -1;
            SupportedClassesIDs = new List<Guid>();
            SupportedClasses = new List<CharacterClassGameData>();
            // Empty containers rather than null keep both loops in UpdateReferences valid for a
            // definition with no classes or rules.
            ConditionalActionSets = new CustomAIConditionalActionSet[0];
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
                    else if (propertyName.Equals("DisplayNameOld"))
                    {
                        // DisplayNameOld is read the same way as DisplayName; a JSON null makes
                        // .Value throw InvalidOperationException.
                        DisplayNameOld = jsonReader.ReadAsInt32().Value;
                    }
                    else if (propertyName.Equals("Description"))
                    {
                        Description = jsonReader.ReadAsInt32().Value;
                    }
                    else if (propertyName.Equals("SupportedClassesIDs"))
                    {
                        SupportedClassesIDs = GameDataObject.ParseGuidArray(jsonReader);
                    }
                    else if (propertyName.Equals("ConditionalActionSets"))
                    {
                        // References inside the parsed rules stay at their Empty objects until
                        // UpdateReferences runs.
                        ConditionalActionSets = GameDataObject.ParseArray<CustomAIConditionalActionSet>(jsonReader);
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
