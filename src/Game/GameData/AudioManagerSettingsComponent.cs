/*
 * Reads the two global music strings out of an audio settings record's JSON.
 * AudioManagerSettingsGameData and its reference then expose them unchanged as GlobalMusicEvent
 * and GlobalMusicStateGroup.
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
    /// Global music: the event that starts it and the state group that switches it.
    /// </summary>
    public class AudioManagerSettingsComponent : GameDataComponent
    {
        private static AudioManagerSettingsComponent s_empty;
        /// <summary>
        /// A single instance, made on first access and shared by every settings record that has no
        /// such component.
        /// </summary>
        public static AudioManagerSettingsComponent Empty
        {
            get
            {
                if (s_empty == null)
                {
                    s_empty = new AudioManagerSettingsComponent();
                    s_empty.InitEmptyComponent();
                }
                return s_empty;
            }
        }

        public AudioManagerSettingsComponent()
        {
        }

        public string GlobalMusicEvent { get; private set; }
        public string GlobalMusicStateGroup { get; private set; }

        /// <summary>
        /// Each value is read as a string, and a JSON null gives null. Names are compared
        /// case-sensitively, and unknown ones go to JsonUtilities.DiscardNextBlock. Neither string
        /// is reset beforehand, so a property the data omits keeps its earlier value.
        /// </summary>
        public override void Parse(JsonTextReader jsonReader)
        {
            while (jsonReader.Read())
            {
                if (jsonReader.TokenType == JsonToken.PropertyName)
                {
                    string propertyName = jsonReader.Value as string;
                    if (propertyName.Equals("GlobalMusicEvent"))
                    {
                        GlobalMusicEvent = jsonReader.ReadAsString();
                    }
                    else if (propertyName.Equals("GlobalMusicStateGroup"))
                    {
                        GlobalMusicStateGroup = jsonReader.ReadAsString();
                    }
                    else
                    {
                        JsonUtilities.DiscardNextBlock(jsonReader);
                    }
                }
                else if (jsonReader.TokenType == JsonToken.EndObject)
                {
                    // The closing brace of this object ends parsing. If the stream runs out first,
                    // the loop simply ends when Read returns false.
                    return;
                }
            }
        }
    }
}
