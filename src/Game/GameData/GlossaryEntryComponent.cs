/*
 * Holds a glossary entry: four string IDs for term and description in the Cyclopedia and Gui
 * tables, a category, three flags, linked entries and a parent entry. Parse reads the scalar
 * values and the Guid IDs from one JSON object. UpdateReferences then resolves those IDs against
 * the provider: a missing category or parent becomes an Empty record, and unresolved linked
 * entries are dropped. Text is fetched from StringTableManager on each getter call, not stored.
 * Parse or InitEmptyComponent must run before UpdateReferences so that LinkedEntriesIDs is a list.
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
    /// Parsed part of a GlossaryEntry record: the values its record and references read.
    /// </summary>
    public class GlossaryEntryComponent : GameDataComponent
    {
        private static GlossaryEntryComponent s_empty;
        public static GlossaryEntryComponent Empty
        {
            get
            {
                if (s_empty == null)
                {
                    s_empty = new GlossaryEntryComponent();
                    s_empty.InitEmptyComponent();
                }
                return s_empty;
            }
        }

        public GlossaryEntryComponent()
        {
        }

        /// <summary>
        /// Term and description each exist twice, once per string table; each getter picks its
        /// table from the matching StringTable property.
        /// </summary>
        public int TermCyclopedia { get; private set; }
        public StringTableType TermCyclopediaStringTable { get { return StringTableType.Cyclopedia; } }
        public string GetTermCyclopedia() { return StringTableManager.GetText(TermCyclopediaStringTable, TermCyclopedia); }
        public string GetTermCyclopedia(Gender gender) { return StringTableManager.GetText(TermCyclopediaStringTable, TermCyclopedia, gender); }
        public int TermGui { get; private set; }
        public StringTableType TermGuiStringTable { get { return StringTableType.Gui; } }
        public string GetTermGui() { return StringTableManager.GetText(TermGuiStringTable, TermGui); }
        public string GetTermGui(Gender gender) { return StringTableManager.GetText(TermGuiStringTable, TermGui, gender); }
        public int DescriptionCyclopedia { get; private set; }
        public StringTableType DescriptionCyclopediaStringTable { get { return StringTableType.Cyclopedia; } }
        public string GetDescriptionCyclopedia() { return StringTableManager.GetText(DescriptionCyclopediaStringTable, DescriptionCyclopedia); }
        public string GetDescriptionCyclopedia(Gender gender) { return StringTableManager.GetText(DescriptionCyclopediaStringTable, DescriptionCyclopedia, gender); }
        public int DescriptionGui { get; private set; }
        public StringTableType DescriptionGuiStringTable { get { return StringTableType.Gui; } }
        public string GetDescriptionGui() { return StringTableManager.GetText(DescriptionGuiStringTable, DescriptionGui); }
        public string GetDescriptionGui(Gender gender) { return StringTableManager.GetText(DescriptionGuiStringTable, DescriptionGui, gender); }
        public GlossaryCategoryGameData Category { get; private set; }
        public Guid CategoryID { get; private set; }
        /// <summary>
        /// InitEmptyComponent leaves the three flags alone, so on a fresh instance they stay false
        /// unless the data sets them.
        /// </summary>
        public bool ShowInJournal { get; private set; }
        public bool CaseSensitive { get; private set; }
        public bool AutomaticallyAddLinks { get; private set; }
        /// <summary>
        /// Rebuilt from LinkedEntriesIDs by UpdateReferences, and can be shorter than the ID list.
        /// </summary>
        public List<GlossaryEntryGameData> LinkedEntries { get; private set; }
        public List<Guid> LinkedEntriesIDs { get; private set; }
        /// <summary>
        /// Another glossary entry, resolved from ParentObjectID; it is GlossaryEntryGameData.Empty
        /// when no entry is found.
        /// </summary>
        public GlossaryEntryGameData ParentObject { get; private set; }
        public Guid ParentObjectID { get; private set; }

        public override void UpdateReferences(IGameDataProvider gameDataManager)
        {
            // A missing record, or one that is not a category, leaves the Empty category, so
            // Category is never null after this call.
            Category = gameDataManager.GetGameDataObject(CategoryID) as GlossaryCategoryGameData;
            if (Category == null)
            {
                Category = Game.GameData.GlossaryCategoryGameData.Empty;
            }
            // A new list on each call, sized to the ID count, so running UpdateReferences again
            // does not append duplicates.
            LinkedEntries = new List<GlossaryEntryGameData>(LinkedEntriesIDs.Count);
            for (int i = 0; i < LinkedEntriesIDs.Count; ++i)
            {
                GlossaryEntryGameData gameDataObject = gameDataManager.GetGameDataObject(LinkedEntriesIDs[i]) as GlossaryEntryGameData;
                // Unresolved IDs are skipped, not replaced by Empty, so positions shift. For IDs
                // [A, B, C] with B missing, LinkedEntries is [A, C], and LinkedEntries[1] is C.
                if (gameDataObject != null)
                {
                    LinkedEntries.Add(gameDataObject);
                }
            }
            ParentObject = gameDataManager.GetGameDataObject(ParentObjectID) as GlossaryEntryGameData;
            if (ParentObject == null)
            {
                ParentObject = Game.GameData.GlossaryEntryGameData.Empty;
            }
        }

        /// <summary>
        /// String IDs become -1 and references become Empty records. The ID list starts empty so
        /// that UpdateReferences has a list to count.
        /// </summary>
        protected override void InitEmptyComponent()
        {
            TermCyclopedia = -1;
            TermGui = -1;
            DescriptionCyclopedia = -1;
            DescriptionGui = -1;
            Category = Game.GameData.GlossaryCategoryGameData.Empty;
            LinkedEntriesIDs = new List<Guid>();
            LinkedEntries = new List<GlossaryEntryGameData>();
            ParentObject = Game.GameData.GlossaryEntryGameData.Empty;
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
                    if (propertyName.Equals("TermCyclopedia"))
                    {
                        TermCyclopedia = jsonReader.ReadAsInt32().Value;
                    }
                    else if (propertyName.Equals("TermGui"))
                    {
                        TermGui = jsonReader.ReadAsInt32().Value;
                    }
                    else if (propertyName.Equals("DescriptionCyclopedia"))
                    {
                        DescriptionCyclopedia = jsonReader.ReadAsInt32().Value;
                    }
                    else if (propertyName.Equals("DescriptionGui"))
                    {
                        DescriptionGui = jsonReader.ReadAsInt32().Value;
                    }
                    else if (propertyName.Equals("CategoryID"))
                    {
                        CategoryID = new Guid(jsonReader.ReadAsString());
                    }
                    else if (propertyName.Equals("ShowInJournal"))
                    {
                        // The value is read as text and given to bool.Parse, which accepts true or
                        // false in any letter case. It throws on anything else, including null.
                        ShowInJournal = bool.Parse(jsonReader.ReadAsString());
                    }
                    else if (propertyName.Equals("CaseSensitive"))
                    {
                        CaseSensitive = bool.Parse(jsonReader.ReadAsString());
                    }
                    else if (propertyName.Equals("AutomaticallyAddLinks"))
                    {
                        AutomaticallyAddLinks = bool.Parse(jsonReader.ReadAsString());
                    }
                    else if (propertyName.Equals("LinkedEntriesIDs"))
                    {
                        // Replaces the empty list that InitEmptyComponent set.
                        LinkedEntriesIDs = GameDataObject.ParseGuidArray(jsonReader);
                    }
                    else if (propertyName.Equals("ParentObjectID"))
                    {
                        ParentObjectID = new Guid(jsonReader.ReadAsString());
                    }
                    else
                    {
                        // Unknown properties are discarded; the parse ends at this object's
                        // EndObject.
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
