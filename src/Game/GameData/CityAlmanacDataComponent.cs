/*
 * Holds the almanac entry for a city: string-table indices for its name, classification,
 * government type, imports and exports, a population count, and arrays of religion strings, race
 * ratios and ruler entries. Parse resets to the empty state, then fills each field named in the
 * JSON object until its EndObject. UpdateReferences then asks each array element to link its own
 * references through the provider. Text is fetched from the Cyclopedia string table by index, with
 * or without a gender.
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
    /// Parsed part of a CityAlmanacData record: the values its record and references read.
    /// </summary>
    public class CityAlmanacDataComponent : GameDataComponent
    {
        /// <summary>
        /// Shared empty instance built on first read. Its indices are -1 and its arrays have zero
        /// length, so UpdateReferences on it does nothing.
        /// </summary>
        private static CityAlmanacDataComponent s_empty;
        public static CityAlmanacDataComponent Empty
        {
            get
            {
                if (s_empty == null)
                {
                    s_empty = new CityAlmanacDataComponent();
                    s_empty.InitEmptyComponent();
                }
                return s_empty;
            }
        }

        public CityAlmanacDataComponent()
        {
        }

        /// <summary>
        /// Each int text field is an index into the Cyclopedia table, passed with that table to
        /// StringTableManager.GetText. The empty state sets each index to -1.
        /// </summary>
        public int Name { get; private set; }
        public StringTableType NameStringTable { get { return StringTableType.Cyclopedia; } }
        public string GetName() { return StringTableManager.GetText(NameStringTable, Name); }
        public string GetName(Gender gender) { return StringTableManager.GetText(NameStringTable, Name, gender); }
        public int Classification { get; private set; }
        public StringTableType ClassificationStringTable { get { return StringTableType.Cyclopedia; } }
        public string GetClassification() { return StringTableManager.GetText(ClassificationStringTable, Classification); }
        public string GetClassification(Gender gender) { return StringTableManager.GetText(ClassificationStringTable, Classification, gender); }
        /// <summary>
        /// A plain count rather than a text index. InitEmptyComponent leaves it unchanged, so it is
        /// 0 on a new instance when the JSON omits it.
        /// </summary>
        public int Population { get; private set; }
        /// <summary>
        /// The JSON key and the accessors both use this exact spelling, so a property keyed any
        /// other way falls to the discard branch.
        /// </summary>
        public int GovenmentType { get; private set; }
        public StringTableType GovenmentTypeStringTable { get { return StringTableType.Cyclopedia; } }
        public string GetGovenmentType() { return StringTableManager.GetText(GovenmentTypeStringTable, GovenmentType); }
        public string GetGovenmentType(Gender gender) { return StringTableManager.GetText(GovenmentTypeStringTable, GovenmentType, gender); }
        /// <summary>
        /// Arrays of structured entries, each with its own UpdateReferences. None is null after
        /// InitEmptyComponent.
        /// </summary>
        public CyclopediaDatabaseString[] Religions { get; private set; }
        public CityAlmanacRatioEntry[] Races { get; private set; }
        public int Imports { get; private set; }
        public StringTableType ImportsStringTable { get { return StringTableType.Cyclopedia; } }
        public string GetImports() { return StringTableManager.GetText(ImportsStringTable, Imports); }
        public string GetImports(Gender gender) { return StringTableManager.GetText(ImportsStringTable, Imports, gender); }
        public int Exports { get; private set; }
        public StringTableType ExportsStringTable { get { return StringTableType.Cyclopedia; } }
        public string GetExports() { return StringTableManager.GetText(ExportsStringTable, Exports); }
        public string GetExports(Gender gender) { return StringTableManager.GetText(ExportsStringTable, Exports, gender); }
        public CityAlmanacRulerStructure[] Ruler { get; private set; }

        /// <summary>
        /// Needs Parse or InitEmptyComponent to have run first, because the three arrays are
        /// dereferenced without a null check. Each element links in place, and the arrays keep
        /// their length and order.
        /// </summary>
        public override void UpdateReferences(IGameDataProvider gameDataManager)
        {
            for (int i = 0; i < Religions.Length; ++i)
            {
                Religions[i].UpdateReferences(gameDataManager);
            }
            for (int i = 0; i < Races.Length; ++i)
            {
                Races[i].UpdateReferences(gameDataManager);
            }
            for (int i = 0; i < Ruler.Length; ++i)
            {
                Ruler[i].UpdateReferences(gameDataManager);
            }
        }

        protected override void InitEmptyComponent()
        {
            // Every text index gets -1 as its no-entry marker, but Population is not reset.
            Name = -1;
            Classification = -1;
            GovenmentType = -1;
            // Zero-length arrays let UpdateReferences and callers loop without a null check when
            // the JSON has no such property.
            Religions = new CyclopediaDatabaseString[0];
            Races = new CityAlmanacRatioEntry[0];
            Imports = -1;
            Exports = -1;
            Ruler = new CityAlmanacRulerStructure[0];
        }

        /// <summary>
        /// Resets to the empty state, then matches each property name exactly and reads its value
        /// with the typed reader call. Names it does not know are passed to
        /// JsonUtilities.DiscardNextBlock.
        /// </summary>
        public override void Parse(JsonTextReader jsonReader)
        {
            // Values the data leaves out read as the empty record's.
            InitEmptyComponent();
            while (jsonReader.Read())
            {
                if (jsonReader.TokenType == JsonToken.PropertyName)
                {
                    string propertyName = jsonReader.Value as string;
                    if (propertyName.Equals("Name"))
                    {
                        // ReadAsInt32().Value throws InvalidOperationException when the JSON value
                        // is null, so each text index must be a number when present.
                        Name = jsonReader.ReadAsInt32().Value;
                    }
                    else if (propertyName.Equals("Classification"))
                    {
                        Classification = jsonReader.ReadAsInt32().Value;
                    }
                    else if (propertyName.Equals("Population"))
                    {
                        Population = jsonReader.ReadAsInt32().Value;
                    }
                    else if (propertyName.Equals("GovenmentType"))
                    {
                        GovenmentType = jsonReader.ReadAsInt32().Value;
                    }
                    else if (propertyName.Equals("Religions"))
                    {
                        // ParseArray replaces the zero-length default. Elements parsed here still
                        // need UpdateReferences before their links are set.
                        Religions = GameDataObject.ParseArray<CyclopediaDatabaseString>(jsonReader);
                    }
                    else if (propertyName.Equals("Races"))
                    {
                        Races = GameDataObject.ParseArray<CityAlmanacRatioEntry>(jsonReader);
                    }
                    else if (propertyName.Equals("Imports"))
                    {
                        Imports = jsonReader.ReadAsInt32().Value;
                    }
                    else if (propertyName.Equals("Exports"))
                    {
                        Exports = jsonReader.ReadAsInt32().Value;
                    }
                    else if (propertyName.Equals("Ruler"))
                    {
                        Ruler = GameDataObject.ParseArray<CityAlmanacRulerStructure>(jsonReader);
                    }
                    else
                    {
                        JsonUtilities.DiscardNextBlock(jsonReader);
                    }
                }
                else if (jsonReader.TokenType == JsonToken.EndObject)
                {
                    // Returns on the first EndObject the loop meets, leaving it as the reader's
                    // current token. A stream that ends first exits the loop with the fields read
                    // so far.
                    return;
                }
            }
        }
    }
}
