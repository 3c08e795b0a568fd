/*
 * Holds the footstep sound entries read from JSON, each pairing a ground material with an audio
 * event name. The component works in two steps. Parse first resets the array to zero length and
 * then replaces it when the "FootstepAudioEvents" property is present. UpdateReferences later
 * passes the data provider to every entry. Because of the reset, both a parsed component and the
 * shared Empty can be iterated without a null check.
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
    /// Parsed part of a FootstepAudio record: the values its record and references read.
    /// </summary>
    public class FootstepAudioComponent : GameDataComponent
    {
        /// <summary>
        /// Built on first read and then shared by every caller that asks for Empty.
        /// </summary>
        private static FootstepAudioComponent s_empty;
        public static FootstepAudioComponent Empty
        {
            get
            {
                if (s_empty == null)
                {
                    s_empty = new FootstepAudioComponent();
                    s_empty.InitEmptyComponent();
                }
                return s_empty;
            }
        }

        public FootstepAudioComponent()
        {
        }

        /// <summary>
        /// An empty array, never null, when the record lists no footsteps.
        /// </summary>
        public FootstepAudioItem[] FootstepAudioEvents { get; private set; }

        public override void UpdateReferences(IGameDataProvider gameDataManager)
        {
            // Depends on Parse or InitEmptyComponent having set the array; with zero entries
            // nothing happens.
            for (int i = 0; i < FootstepAudioEvents.Length; ++i)
            {
                FootstepAudioEvents[i].UpdateReferences(gameDataManager);
            }
        }

        protected override void InitEmptyComponent()
        {
            FootstepAudioEvents = new FootstepAudioItem[0];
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
                    // Property names must match exactly, including case; any other name goes to
                    // the discard branch.
                    if (propertyName.Equals("FootstepAudioEvents"))
                    {
                        FootstepAudioEvents = GameDataObject.ParseArray<FootstepAudioItem>(jsonReader);
                    }
                    else
                    {
                        // Consumes the whole value of an unrecognised property, including any
                        // nested object or array.
                        JsonUtilities.DiscardNextBlock(jsonReader);
                    }
                }
                else if (jsonReader.TokenType == JsonToken.EndObject)
                {
                    // Stops at this object's closing brace so the caller's reader continues from
                    // there.
                    return;
                }
            }
        }
    }
}
