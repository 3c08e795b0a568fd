/*
 * Holds a creature type's parsed values and links three records it names: base stats, blood data
 * and an animation audio event list. Parse resets everything to the empty state and fills the
 * display-name key and the three IDs from the JSON object. UpdateReferences then resolves each ID
 * and substitutes that type's shared Empty record when the lookup fails. GetDisplayName turns the
 * stored key into text through the string table.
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
    /// Values of a CreatureType record.
    /// </summary>
    public class CreatureTypeComponent : GameDataComponent
    {
        private static CreatureTypeComponent s_empty;
        /// <summary>
        /// Built on first read and reused; its three linked records are the shared empty records.
        /// </summary>
        public static CreatureTypeComponent Empty
        {
            get
            {
                if (s_empty == null)
                {
                    s_empty = new CreatureTypeComponent();
                    s_empty.InitEmptyComponent();
                }
                return s_empty;
            }
        }

        public CreatureTypeComponent()
        {
        }

        /// <summary>
        /// An integer key into the string table rather than text; GetDisplayName does the lookup.
        /// </summary>
        public int DisplayName { get; private set; }
        public StringTableType DisplayNameStringTable { get { return StringTableType.Characters; } }
        /// <summary>
        /// The text comes from the Characters table, chosen by the key and the given gender, so the
        /// same key can give gendered variants.
        /// </summary>
        public string GetDisplayName(Gender gender) { return StringTableManager.GetText(DisplayNameStringTable, DisplayName, gender); }
        public BaseStatsGameData BaseStats { get; private set; }
        public Guid BaseStatsID { get; private set; }
        public BloodGameData BloodData { get; private set; }
        public Guid BloodDataID { get; private set; }
        public AnimationAudioEventListGameData AnimationAudioEventList { get; private set; }
        public Guid AnimationAudioEventListID { get; private set; }

        /// <summary>
        /// Each of the three lookups is independent: a missing BloodDataID, for example, falls back
        /// only BloodData to its Empty while BaseStats can still resolve.
        /// </summary>
        public override void UpdateReferences(IGameDataProvider gameDataManager)
        {
            // The as cast makes both an unknown ID and a record of the wrong type null, and the
            // check below replaces it.
            BaseStats = gameDataManager.GetGameDataObject(BaseStatsID) as BaseStatsGameData;
            if (BaseStats == null)
            {
                BaseStats = Game.GameData.BaseStatsGameData.Empty;
            }
            BloodData = gameDataManager.GetGameDataObject(BloodDataID) as BloodGameData;
            if (BloodData == null)
            {
                BloodData = Game.GameData.BloodGameData.Empty;
            }
            AnimationAudioEventList = gameDataManager.GetGameDataObject(AnimationAudioEventListID) as AnimationAudioEventListGameData;
            if (AnimationAudioEventList == null)
            {
                AnimationAudioEventList = Game.GameData.AnimationAudioEventListGameData.Empty;
            }
        }

        protected override void InitEmptyComponent()
        {
            // The key is set to -1 until the data supplies one; the three linked records start as
            // their shared empty records.
            DisplayName = -1;
            BaseStats = Game.GameData.BaseStatsGameData.Empty;
            BloodData = Game.GameData.BloodGameData.Empty;
            AnimationAudioEventList = Game.GameData.AnimationAudioEventListGameData.Empty;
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
                        // A JSON null here makes .Value throw InvalidOperationException rather
                        // than keep the -1 set by the reset.
                        DisplayName = jsonReader.ReadAsInt32().Value;
                    }
                    else if (propertyName.Equals("BaseStatsID"))
                    {
                        // Only the ID is kept here; the stats record itself is looked up by
                        // UpdateReferences.
                        BaseStatsID = new Guid(jsonReader.ReadAsString());
                    }
                    else if (propertyName.Equals("BloodDataID"))
                    {
                        BloodDataID = new Guid(jsonReader.ReadAsString());
                    }
                    else if (propertyName.Equals("AnimationAudioEventListID"))
                    {
                        AnimationAudioEventListID = new Guid(jsonReader.ReadAsString());
                    }
                    else
                    {
                        // Properties not listed are skipped whole so the loop resumes at the next
                        // property name.
                        JsonUtilities.DiscardNextBlock(jsonReader);
                    }
                }
                else if (jsonReader.TokenType == JsonToken.EndObject)
                {
                    // Returns on the first EndObject the loop reads, which leaves the reader after
                    // this record.
                    return;
                }
            }
        }
    }
}
