/*
 * Holds a class progression table as two arrays, category names and ability point unlocks, each
 * element parsed as its own structure from a JSON array. Parse resets both to zero-length arrays
 * first, so a property the data leaves out yields an empty array rather than null.
 * UpdateReferences then has every element resolve its own links, and it needs Parse or Empty to
 * have set the arrays first.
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
    /// Parsed part of a ClassProgressionTable record: the values its record and references read.
    /// </summary>
    public class ClassProgressionTableComponent : GameDataComponent
    {
        private static ClassProgressionTableComponent s_empty;
        public static ClassProgressionTableComponent Empty
        {
            get
            {
                if (s_empty == null)
                {
                    s_empty = new ClassProgressionTableComponent();
                    s_empty.InitEmptyComponent();
                }
                return s_empty;
            }
        }

        public ClassProgressionTableComponent()
        {
        }

        public ProgressionCategory[] CategoryNames { get; private set; }
        public ProgressionPointUnlock[] AbilityPointUnlocks { get; private set; }

        public override void UpdateReferences(IGameDataProvider gameDataManager)
        {
            // On an instance that has been neither parsed nor built as Empty, both arrays are
            // still null and these loops throw NullReferenceException.
            for (int i = 0; i < CategoryNames.Length; ++i)
            {
                CategoryNames[i].UpdateReferences(gameDataManager);
            }
            for (int i = 0; i < AbilityPointUnlocks.Length; ++i)
            {
                AbilityPointUnlocks[i].UpdateReferences(gameDataManager);
            }
        }

        protected override void InitEmptyComponent()
        {
            // Zero-length arrays keep the Length loops in UpdateReferences valid when the data
            // omits either property; Empty shares these arrays with every caller.
            CategoryNames = new ProgressionCategory[0];
            AbilityPointUnlocks = new ProgressionPointUnlock[0];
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
                    if (propertyName.Equals("CategoryNames"))
                    {
                        // A property present in the data replaces the default array whole.
                        CategoryNames = GameDataObject.ParseArray<ProgressionCategory>(jsonReader);
                    }
                    else if (propertyName.Equals("AbilityPointUnlocks"))
                    {
                        AbilityPointUnlocks = GameDataObject.ParseArray<ProgressionPointUnlock>(jsonReader);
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
