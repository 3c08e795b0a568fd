/*
 * Holds what a summoning attack creates: a summon type, a list of summon paths, display strings,
 * summon and desummon effect names, the team the summon joins, a copy-of-self flag, a duration and
 * a loot flag. Parse first resets both arrays to zero length, then fills values from the record's
 * JSON, building the arrays through GameDataObject.ParseArray. UpdateReferences, called after
 * Parse, walks both arrays and lets each entry resolve its own references. Because
 * InitEmptyComponent never leaves the arrays null, those loops run zero times for a record that
 * omits them.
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
    /// Parsed part of a AttackSummon record: the values its record and references read.
    /// </summary>
    public class AttackSummonComponent : GameDataComponent
    {
        private static AttackSummonComponent s_empty;
        /// <summary>
        /// Shared instance, built on first access. InitEmptyComponent gives it zero-length arrays,
        /// so UpdateReferences on it does nothing.
        /// </summary>
        public static AttackSummonComponent Empty
        {
            get
            {
                if (s_empty == null)
                {
                    s_empty = new AttackSummonComponent();
                    s_empty.InitEmptyComponent();
                }
                return s_empty;
            }
        }

        public AttackSummonComponent()
        {
        }

        public AISummonType SummonType { get; private set; }
        public SummonPath[] SummonFileList { get; private set; }
        public CharacterDatabaseString[] SummonDisplayStrings { get; private set; }
        public string OnSummonVisualEffect { get; private set; }
        public string OnDesummonVisualEffect { get; private set; }
        public SummonTeam TeamType { get; private set; }
        public bool SummonCopyOfSelf { get; private set; }
        public float Duration { get; private set; }
        public bool HasLoot { get; private set; }

        public override void UpdateReferences(IGameDataProvider gameDataManager)
        {
            // Paths are resolved first and display strings second, and each entry's
            // UpdateReferences gets the same provider.
            for (int i = 0; i < SummonFileList.Length; ++i)
            {
                SummonFileList[i].UpdateReferences(gameDataManager);
            }
            for (int i = 0; i < SummonDisplayStrings.Length; ++i)
            {
                SummonDisplayStrings[i].UpdateReferences(gameDataManager);
            }
        }

        protected override void InitEmptyComponent()
        {
            // Zero-length arrays rather than null, so the loops in UpdateReferences, and any
            // caller reading Length, work on a record without these lists.
            SummonFileList = new SummonPath[0];
            SummonDisplayStrings = new CharacterDatabaseString[0];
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
                    if (propertyName.Equals("SummonType"))
                    {
                        SummonType = (AISummonType)Enum.Parse(typeof(AISummonType), jsonReader.ReadAsString());
                    }
                    else if (propertyName.Equals("SummonFileList"))
                    {
                        // ParseArray replaces the zero-length array set above. If the property
                        // appears twice, the last one wins.
                        SummonFileList = GameDataObject.ParseArray<SummonPath>(jsonReader);
                    }
                    else if (propertyName.Equals("SummonDisplayStrings"))
                    {
                        SummonDisplayStrings = GameDataObject.ParseArray<CharacterDatabaseString>(jsonReader);
                    }
                    else if (propertyName.Equals("OnSummonVisualEffect"))
                    {
                        OnSummonVisualEffect = jsonReader.ReadAsString();
                    }
                    else if (propertyName.Equals("OnDesummonVisualEffect"))
                    {
                        OnDesummonVisualEffect = jsonReader.ReadAsString();
                    }
                    else if (propertyName.Equals("TeamType"))
                    {
                        // The team is parsed by its exact, case-sensitive SummonTeam name, and an
                        // unknown name throws ArgumentException.
                        TeamType = (SummonTeam)Enum.Parse(typeof(SummonTeam), jsonReader.ReadAsString());
                    }
                    else if (propertyName.Equals("SummonCopyOfSelf"))
                    {
                        SummonCopyOfSelf = bool.Parse(jsonReader.ReadAsString());
                    }
                    else if (propertyName.Equals("Duration"))
                    {
                        Duration = (float)jsonReader.ReadAsDecimal().Value;
                    }
                    else if (propertyName.Equals("HasLoot"))
                    {
                        HasLoot = bool.Parse(jsonReader.ReadAsString());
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
