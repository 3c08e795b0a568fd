/*
 * Reads the sound bank name of an audio event list out of the record's JSON, and the audio event
 * list record passes it on through its SoundBank property. When a record has no such component,
 * the shared Empty instance stands in for it.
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
    /// Parsed part of a AudioEventList record: the values its record and references read.
    /// </summary>
    public class AudioEventListComponent : GameDataComponent
    {
        private static AudioEventListComponent s_empty;
        /// <summary>
        /// A single instance, built on first access and then shared by every record that lacks this
        /// component.
        /// </summary>
        public static AudioEventListComponent Empty
        {
            get
            {
                if (s_empty == null)
                {
                    s_empty = new AudioEventListComponent();
                    s_empty.InitEmptyComponent();
                }
                return s_empty;
            }
        }

        public AudioEventListComponent()
        {
        }

        public string SoundBank { get; private set; }

        /// <summary>
        /// Walks tokens until this object's closing brace. SoundBank is matched case-sensitively,
        /// and any other property's value goes to JsonUtilities.DiscardNextBlock. Nothing is
        /// cleared first, so data without SoundBank leaves the property as it was.
        /// </summary>
        public override void Parse(JsonTextReader jsonReader)
        {
            while (jsonReader.Read())
            {
                if (jsonReader.TokenType == JsonToken.PropertyName)
                {
                    string propertyName = jsonReader.Value as string;
                    if (propertyName.Equals("SoundBank"))
                    {
                        SoundBank = jsonReader.ReadAsString();
                    }
                    else
                    {
                        JsonUtilities.DiscardNextBlock(jsonReader);
                    }
                }
                else if (jsonReader.TokenType == JsonToken.EndObject)
                {
                    // Stopping on EndObject leaves the reader at this object's closing brace for
                    // the caller.
                    return;
                }
            }
        }
    }
}
