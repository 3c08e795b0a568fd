/*
 * Holds the list of foley audio entries read from JSON, each pairing an armour material with an
 * audio event name. Parse first resets the list to zero length, so a record without
 * "FoleyAudioEvents" ends with an empty array rather than null. UpdateReferences then hands the
 * data provider to each entry in turn, and it depends on that array never being null. Both parsed
 * instances and the shared Empty get that guarantee from InitEmptyComponent.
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
    /// Parsed part of a FoleyAudio record: the values its record and references read.
    /// </summary>
    public class FoleyAudioComponent : GameDataComponent
    {
        /// <summary>
        /// Created on first read and then reused by every caller, so every component that falls
        /// back to Empty shares this one instance.
        /// </summary>
        private static FoleyAudioComponent s_empty;
        public static FoleyAudioComponent Empty
        {
            get
            {
                if (s_empty == null)
                {
                    s_empty = new FoleyAudioComponent();
                    s_empty.InitEmptyComponent();
                }
                return s_empty;
            }
        }

        public FoleyAudioComponent()
        {
        }

        /// <summary>
        /// Zero-length rather than null when the data has no such property, because
        /// InitEmptyComponent runs at the start of Parse.
        /// </summary>
        public FoleyAudioItem[] FoleyAudioEvents { get; private set; }

        public override void UpdateReferences(IGameDataProvider gameDataManager)
        {
            // Must run after Parse; an empty list makes this a no-op.
            for (int i = 0; i < FoleyAudioEvents.Length; ++i)
            {
                FoleyAudioEvents[i].UpdateReferences(gameDataManager);
            }
        }

        protected override void InitEmptyComponent()
        {
            FoleyAudioEvents = new FoleyAudioItem[0];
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
                    // Property names are compared exactly and case-sensitively, so
                    // "foleyAudioEvents" would fall to the discard branch.
                    if (propertyName.Equals("FoleyAudioEvents"))
                    {
                        FoleyAudioEvents = GameDataObject.ParseArray<FoleyAudioItem>(jsonReader);
                    }
                    else
                    {
                        // Skips the value of any property not named above, so unexpected data does
                        // not break the loop.
                        JsonUtilities.DiscardNextBlock(jsonReader);
                    }
                }
                else if (jsonReader.TokenType == JsonToken.EndObject)
                {
                    // The first EndObject reached at this level closes the component, because the
                    // calls above consume the values of known and unknown properties.
                    return;
                }
            }
        }
    }
}
