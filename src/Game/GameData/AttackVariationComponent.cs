/*
 * Holds an attack variation's index and a per-controller list of hit timings read from JSON. Parse
 * first sets the list to a zero-length array, then fills it through GameDataObject.ParseArray.
 * UpdateReferences, run after parsing, passes the provider to every entry. The zero-length default
 * lets the loop in UpdateReferences run on the shared Empty instance or on a record that omits the
 * list.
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
    /// Parsed part of a AttackVariation record: the values its record and references read.
    /// </summary>
    public class AttackVariationComponent : GameDataComponent
    {
        private static AttackVariationComponent s_empty;
        public static AttackVariationComponent Empty
        {
            get
            {
                if (s_empty == null)
                {
                    s_empty = new AttackVariationComponent();
                    s_empty.InitEmptyComponent();
                }
                return s_empty;
            }
        }

        public AttackVariationComponent()
        {
        }

        public int Index { get; private set; }
        /// <summary>
        /// One entry per animation controller, each giving that controller's name, pre-hit duration
        /// and looping flag.
        /// </summary>
        public AttackVariationHitTimeEntry[] PerControllerInformation { get; private set; }

        public override void UpdateReferences(IGameDataProvider gameDataManager)
        {
            for (int i = 0; i < PerControllerInformation.Length; ++i)
            {
                PerControllerInformation[i].UpdateReferences(gameDataManager);
            }
        }

        protected override void InitEmptyComponent()
        {
            // The list is the only value reset here. Index keeps its prior value, which is 0 for a
            // new instance.
            PerControllerInformation = new AttackVariationHitTimeEntry[0];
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
                    if (propertyName.Equals("Index"))
                    {
                        // A JSON null here throws InvalidOperationException at .Value.
                        Index = jsonReader.ReadAsInt32().Value;
                    }
                    else if (propertyName.Equals("PerControllerInformation"))
                    {
                        // Replaces the zero-length default with the parsed entries.
                        PerControllerInformation = GameDataObject.ParseArray<AttackVariationHitTimeEntry>(jsonReader);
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
