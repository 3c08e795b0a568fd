/*
 * Holds a glossary category's display-name string ID and sort order, both read from one JSON
 * object by Parse. The name text is looked up on demand in the Cyclopedia string table, with an
 * optional gender overload. The category holds no references to other records, so there is no
 * UpdateReferences override.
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
    /// Parsed part of a GlossaryCategory record: the values its record and references read.
    /// </summary>
    public class GlossaryCategoryComponent : GameDataComponent
    {
        private static GlossaryCategoryComponent s_empty;
        public static GlossaryCategoryComponent Empty
        {
            get
            {
                if (s_empty == null)
                {
                    s_empty = new GlossaryCategoryComponent();
                    s_empty.InitEmptyComponent();
                }
                return s_empty;
            }
        }

        public GlossaryCategoryComponent()
        {
        }

        /// <summary>
        /// String ID into the Cyclopedia table. A value of -1, set by InitEmptyComponent, means the
        /// data gave none.
        /// </summary>
        public int DisplayName { get; private set; }
        public StringTableType DisplayNameStringTable { get { return StringTableType.Cyclopedia; } }
        /// <summary>
        /// Each call queries StringTableManager again; the text is not cached here.
        /// </summary>
        public string GetDisplayName() { return StringTableManager.GetText(DisplayNameStringTable, DisplayName); }
        public string GetDisplayName(Gender gender) { return StringTableManager.GetText(DisplayNameStringTable, DisplayName, gender); }
        /// <summary>
        /// Not reset by InitEmptyComponent, so a category without it keeps 0 on a fresh instance.
        /// </summary>
        public int SortOrder { get; private set; }

        protected override void InitEmptyComponent()
        {
            DisplayName = -1;
        }

        /// <summary>
        /// Runs InitEmptyComponent first, then reads until this object's EndObject; only
        /// DisplayName and SortOrder are kept.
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
                    if (propertyName.Equals("DisplayName"))
                    {
                        DisplayName = jsonReader.ReadAsInt32().Value;
                    }
                    else if (propertyName.Equals("SortOrder"))
                    {
                        SortOrder = jsonReader.ReadAsInt32().Value;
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
