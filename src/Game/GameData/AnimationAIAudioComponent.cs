/*
 * Holds the list of AI animation sound entries read from JSON and passes reference resolution down
 * to each entry. Parse starts from an empty array, so a record lacking the key still yields a
 * zero-length list. UpdateReferences must come after Parse. A shared Empty instance, built lazily,
 * stands in for records without this part.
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
    /// Parsed part of a AnimationAIAudio record: the values its record and references read.
    /// </summary>
    public class AnimationAIAudioComponent : GameDataComponent
    {
        /// <summary>
        /// Created on the first read with InitEmptyComponent's defaults, then the same object is
        /// returned each time.
        /// </summary>
        private static AnimationAIAudioComponent s_empty;
        public static AnimationAIAudioComponent Empty
        {
            get
            {
                if (s_empty == null)
                {
                    s_empty = new AnimationAIAudioComponent();
                    s_empty.InitEmptyComponent();
                }
                return s_empty;
            }
        }

        public AnimationAIAudioComponent()
        {
        }

        public AnimationAIAudioItem[] AnimationAIAudioEvents { get; private set; }

        public override void UpdateReferences(IGameDataProvider gameDataManager)
        {
            // Each entry resolves its own references; with no entries the loop does nothing.
            for (int i = 0; i < AnimationAIAudioEvents.Length; ++i)
            {
                AnimationAIAudioEvents[i].UpdateReferences(gameDataManager);
            }
        }

        protected override void InitEmptyComponent()
        {
            // Zero-length, so the Empty instance and records without the key can both be iterated
            // without a null check.
            AnimationAIAudioEvents = new AnimationAIAudioItem[0];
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
                    if (propertyName.Equals("AnimationAIAudioEvents"))
                    {
                        // The parsed array replaces the reset default, and a repeated key
                        // overwrites the earlier one.
                        AnimationAIAudioEvents = GameDataObject.ParseArray<AnimationAIAudioItem>(jsonReader);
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
