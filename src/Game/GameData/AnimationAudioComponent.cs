/*
 * Keeps the array of animation sound entries read from JSON and hands reference resolution to
 * every entry in turn. Parse first resets to a zero-length array, so a record without
 * AnimationAudioEvents ends up with no entries rather than null. Parse must be called before
 * UpdateReferences. The lazily created Empty instance is shared by records that lack this part.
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
    /// Parsed part of a AnimationAudio record: the values its record and references read.
    /// </summary>
    public class AnimationAudioComponent : GameDataComponent
    {
        /// <summary>
        /// Created on first access with InitEmptyComponent's defaults, then reused.
        /// </summary>
        private static AnimationAudioComponent s_empty;
        public static AnimationAudioComponent Empty
        {
            get
            {
                if (s_empty == null)
                {
                    s_empty = new AnimationAudioComponent();
                    s_empty.InitEmptyComponent();
                }
                return s_empty;
            }
        }

        public AnimationAudioComponent()
        {
        }

        public AnimationAudioItem[] AnimationAudioEvents { get; private set; }

        public override void UpdateReferences(IGameDataProvider gameDataManager)
        {
            // Runs once per parsed entry; an empty array makes this a no-op.
            for (int i = 0; i < AnimationAudioEvents.Length; ++i)
            {
                AnimationAudioEvents[i].UpdateReferences(gameDataManager);
            }
        }

        protected override void InitEmptyComponent()
        {
            AnimationAudioEvents = new AnimationAudioItem[0];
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
                    if (propertyName.Equals("AnimationAudioEvents"))
                    {
                        // The parsed array replaces the reset default.
                        AnimationAudioEvents = GameDataObject.ParseArray<AnimationAudioItem>(jsonReader);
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
