/*
 * Reads foley audio settings from JSON: two strings, Gender and MovementType, and an array of
 * nested per-race entries, each holding the ID of an animation audio event list. Loading runs in
 * two phases. Parse stores only the IDs, and a later UpdateReferences call turns each ID into an
 * AnimationAudioEventListGameData through the data provider. An entry whose ID does not resolve to
 * that type gets the shared empty list, so AudioEventList never reads null. The reset before
 * parsing covers only the array, so a missing Gender or MovementType stays null.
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
    /// Foley audio settings: the audio parameters that carry gender and movement type, and the animation sounds of each race, indexed by Race.
    /// </summary>
    public class FoleySettingsAudioComponent : GameDataComponent
    {
        /// <summary>
        /// Created on first read; every caller then gets this same instance.
        /// </summary>
        private static FoleySettingsAudioComponent s_empty;
        public static FoleySettingsAudioComponent Empty
        {
            get
            {
                if (s_empty == null)
                {
                    s_empty = new FoleySettingsAudioComponent();
                    s_empty.InitEmptyComponent();
                }
                return s_empty;
            }
        }

        public FoleySettingsAudioComponent()
        {
        }

        public string Gender { get; private set; }
        public string MovementType { get; private set; }
        /// <summary>
        /// Parse fills this, and it is an empty array when the data omits it.
        /// </summary>
        public RacialAnimationAudio[] RacialAnimationAudioData { get; private set; }

        /// <summary>
        /// The animation sounds of one race (entries are in Race order).
        /// </summary>
        public class RacialAnimationAudio : GameDataStructure
        {
            public RacialAnimationAudio()
            {
            }

            /// <summary>
            /// Set to the shared empty list when Parse starts, then replaced by the resolved list
            /// in UpdateReferences.
            /// </summary>
            public AnimationAudioEventListGameData AudioEventList { get; private set; }
            /// <summary>
            /// If the data omits it, the ID stays Guid.Empty, and the lookup in UpdateReferences
            /// decides what that yields.
            /// </summary>
            public Guid AudioEventListID { get; private set; }

            public override void UpdateReferences(IGameDataProvider gameDataManager)
            {
                // The as cast turns both an unknown ID and an object of another type into null,
                // which the next check replaces.
                AudioEventList = gameDataManager.GetGameDataObject(AudioEventListID) as AnimationAudioEventListGameData;
                if (AudioEventList == null)
                {
                    AudioEventList = Game.GameData.AnimationAudioEventListGameData.Empty;
                }
            }

            protected override void InitEmptyComponent()
            {
                // Gives AudioEventList a non-null value before any reference has been resolved.
                AudioEventList = Game.GameData.AnimationAudioEventListGameData.Empty;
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
                        if (propertyName.Equals("AudioEventListID"))
                        {
                            // A malformed GUID string makes the Guid constructor throw
                            // FormatException, which ends the whole parse.
                            AudioEventListID = new Guid(jsonReader.ReadAsString());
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

        public override void UpdateReferences(IGameDataProvider gameDataManager)
        {
            // Resolves each race entry against the provider; it must run after Parse has set the
            // IDs.
            for (int i = 0; i < RacialAnimationAudioData.Length; ++i)
            {
                RacialAnimationAudioData[i].UpdateReferences(gameDataManager);
            }
        }

        protected override void InitEmptyComponent()
        {
            // Only the array is reset here; Gender and MovementType are left as they were.
            RacialAnimationAudioData = new RacialAnimationAudio[0];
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
                    if (propertyName.Equals("Gender"))
                    {
                        Gender = jsonReader.ReadAsString();
                    }
                    else if (propertyName.Equals("MovementType"))
                    {
                        MovementType = jsonReader.ReadAsString();
                    }
                    else if (propertyName.Equals("RacialAnimationAudioData"))
                    {
                        // ParseArray builds each element through its own Parse above.
                        RacialAnimationAudioData = GameDataObject.ParseArray<RacialAnimationAudio>(jsonReader);
                    }
                    else
                    {
                        JsonUtilities.DiscardNextBlock(jsonReader);
                    }
                }
                else if (jsonReader.TokenType == JsonToken.EndObject)
                {
                    // The first EndObject reached at this level ends the settings object and
                    // leaves the reader after it.
                    return;
                }
            }
        }
    }
}
