/*
 * Holds a deity's GUI display-name ID and two lists of dispositions, one labelled positive and one
 * labelled negative. Parse stores each list only as record guids. UpdateReferences later turns
 * each guid list into a list of DispositionGameData, keeping the order and dropping any guid that
 * does not resolve to a disposition. A resolved list can therefore be shorter than its ID list,
 * and after a drop the positions in the two lists no longer match. InitEmptyComponent makes all
 * four lists empty, so a record that omits either property still has lists to iterate.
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
    /// Parsed part of a Deity record: the values its record and references read.
    /// </summary>
    public class DeityComponent : GameDataComponent
    {
        /// <summary>
        /// Shared instance behind Empty; it is created on the first read of Empty and reused after
        /// that.
        /// </summary>
        private static DeityComponent s_empty;
        public static DeityComponent Empty
        {
            get
            {
                if (s_empty == null)
                {
                    s_empty = new DeityComponent();
                    s_empty.InitEmptyComponent();
                }
                return s_empty;
            }
        }

        public DeityComponent()
        {
        }

        public int DisplayName { get; private set; }
        public StringTableType DisplayNameStringTable { get { return StringTableType.Gui; } }
        public string GetDisplayName() { return StringTableManager.GetText(DisplayNameStringTable, DisplayName); }
        public string GetDisplayName(Gender gender) { return StringTableManager.GetText(DisplayNameStringTable, DisplayName, gender); }
        public List<DispositionGameData> PositiveDispositions { get; private set; }
        public List<Guid> PositiveDispositionsIDs { get; private set; }
        public List<DispositionGameData> NegativeDispositions { get; private set; }
        public List<Guid> NegativeDispositionsIDs { get; private set; }

        public override void UpdateReferences(IGameDataProvider gameDataManager)
        {
            // Each call builds a new list, sized to the ID count, so calling UpdateReferences
            // again replaces the resolved list instead of adding to it.
            PositiveDispositions = new List<DispositionGameData>(PositiveDispositionsIDs.Count);
            for (int i = 0; i < PositiveDispositionsIDs.Count; ++i)
            {
                // A guid that finds nothing, or finds a record of another type, is skipped: IDs
                // [a, b, c] with b unresolved give [A, C]. A guid listed twice is added once for
                // each time it appears.
                DispositionGameData gameDataObject = gameDataManager.GetGameDataObject(PositiveDispositionsIDs[i]) as DispositionGameData;
                if (gameDataObject != null)
                {
                    PositiveDispositions.Add(gameDataObject);
                }
            }
            // The negative list follows the same rule as the positive one.
            NegativeDispositions = new List<DispositionGameData>(NegativeDispositionsIDs.Count);
            for (int i = 0; i < NegativeDispositionsIDs.Count; ++i)
            {
                DispositionGameData gameDataObject = gameDataManager.GetGameDataObject(NegativeDispositionsIDs[i]) as DispositionGameData;
                if (gameDataObject != null)
                {
                    NegativeDispositions.Add(gameDataObject);
                }
            }
        }

        protected override void InitEmptyComponent()
        {
            DisplayName = -1;
            // New lists on every call, so Parse on a reused instance drops the IDs it read from
            // earlier data.
            PositiveDispositionsIDs = new List<Guid>();
            PositiveDispositions = new List<DispositionGameData>();
            NegativeDispositionsIDs = new List<Guid>();
            NegativeDispositions = new List<DispositionGameData>();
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
                    else if (propertyName.Equals("PositiveDispositionsIDs"))
                    {
                        // Replaces the empty list from InitEmptyComponent with the parsed guids;
                        // these stay unresolved until UpdateReferences.
                        PositiveDispositionsIDs = GameDataObject.ParseGuidArray(jsonReader);
                    }
                    else if (propertyName.Equals("NegativeDispositionsIDs"))
                    {
                        NegativeDispositionsIDs = GameDataObject.ParseGuidArray(jsonReader);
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
