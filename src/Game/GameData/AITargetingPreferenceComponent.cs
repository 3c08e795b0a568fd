/*
 * Holds a custom AI targeting preference: a display string id looked up in the CustomAI string
 * table, a parsed script, and the targeting filters it supports. Parse first resets every list
 * through InitEmptyComponent and then fills in what the JSON names, storing the filters only as
 * Guids. UpdateReferences must run afterwards to turn those Guids into
 * CustomAITargetingFilterGameData objects; until then SupportedTargetingFilters is the empty list
 * the reset left.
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
    /// Parsed part of a AITargetingPreference record: the values its record and references read.
    /// </summary>
    public class AITargetingPreferenceComponent : GameDataComponent
    {
        private static AITargetingPreferenceComponent s_empty;
        public static AITargetingPreferenceComponent Empty
        {
            get
            {
                if (s_empty == null)
                {
                    s_empty = new AITargetingPreferenceComponent();
                    s_empty.InitEmptyComponent();
                }
                return s_empty;
            }
        }

        public AITargetingPreferenceComponent()
        {
        }

        public int DisplayString { get; private set; }
        public StringTableType DisplayStringStringTable { get { return StringTableType.CustomAI; } }
        /// <summary>
        /// Both overloads look up the same id in the CustomAI table; the second also passes a
        /// gender to the lookup.
        /// </summary>
        public string GetDisplayString() { return StringTableManager.GetText(DisplayStringStringTable, DisplayString); }
        public string GetDisplayString(Gender gender) { return StringTableManager.GetText(DisplayStringStringTable, DisplayString, gender); }
        public List<ScriptCall> TargetingPreference { get; private set; }
        public List<CustomAITargetingFilterGameData> SupportedTargetingFilters { get; private set; }
        public List<Guid> SupportedTargetingFiltersIDs { get; private set; }

        /// <summary>
        /// Builds a new list rather than updating the old one, so the result always follows the
        /// current IDs list. A Guid the provider does not know, or one that names a record of
        /// another type, is dropped silently. With three IDs of which one is unknown, the list
        /// holds two entries, and its indices no longer line up with SupportedTargetingFiltersIDs.
        /// </summary>
        public override void UpdateReferences(IGameDataProvider gameDataManager)
        {
            SupportedTargetingFilters = new List<CustomAITargetingFilterGameData>(SupportedTargetingFiltersIDs.Count);
            for (int i = 0; i < SupportedTargetingFiltersIDs.Count; ++i)
            {
                CustomAITargetingFilterGameData gameDataObject = gameDataManager.GetGameDataObject(SupportedTargetingFiltersIDs[i]) as CustomAITargetingFilterGameData;
                if (gameDataObject != null)
                {
                    SupportedTargetingFilters.Add(gameDataObject);
                }
            }
        }

        protected override void InitEmptyComponent()
        {
            DisplayString = -1;
            TargetingPreference = new List<ScriptCall>();
            SupportedTargetingFiltersIDs = new List<Guid>();
            SupportedTargetingFilters = new List<CustomAITargetingFilterGameData>();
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
                        // A JSON null here makes .Value throw, because ReadAsInt32 then returns an
                        // empty nullable.
                        DisplayString = jsonReader.ReadAsInt32().Value;
                    }
                    else if (propertyName.Equals("TargetingPreference"))
                    {
                        TargetingPreference = GameDataObject.ParseScript(jsonReader);
                    }
                    else if (propertyName.Equals("SupportedTargetingFiltersIDs"))
                    {
                        SupportedTargetingFiltersIDs = GameDataObject.ParseGuidArray(jsonReader);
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
