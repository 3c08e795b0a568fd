/*
 * Holds the sound events an ability plays at each stage: beginning to cast, casting, activation,
 * hits, impacts, pulses, bounces, deactivation and scripted interactions, plus one flag. Parse
 * resets all eleven arrays to empty and then replaces each one the JSON names with a parsed array.
 * CastingAudioEvents and ActiveAudioEvents hold LoopingSoundEvent; the other nine hold
 * DelayedSoundEvent. UpdateReferences then lets every event resolve its own references, so it must
 * follow Parse. The shared Empty instance holds only zero-length arrays.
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
    /// Parsed part of a AbilityAudioEventList record: the values its record and references read.
    /// </summary>
    public class AbilityAudioEventListComponent : GameDataComponent
    {
        /// <summary>
        /// Created on first access and then returned to every caller, so every record without this
        /// component reads the same object.
        /// </summary>
        private static AbilityAudioEventListComponent s_empty;
        public static AbilityAudioEventListComponent Empty
        {
            get
            {
                if (s_empty == null)
                {
                    s_empty = new AbilityAudioEventListComponent();
                    s_empty.InitEmptyComponent();
                }
                return s_empty;
            }
        }

        public AbilityAudioEventListComponent()
        {
        }

        /// <summary>
        /// Parse replaces each array as a whole. Callers get the array itself, so writing into an
        /// element changes the data that every reader sees.
        /// </summary>
        public DelayedSoundEvent[] BeginCastingAudioEvents { get; private set; }
        public LoopingSoundEvent[] CastingAudioEvents { get; private set; }
        public DelayedSoundEvent[] ActivateCasterAudioEvents { get; private set; }
        public DelayedSoundEvent[] ActivateTargetAudioEvents { get; private set; }
        public DelayedSoundEvent[] HitAudioEvents { get; private set; }
        public DelayedSoundEvent[] ImpactAudioEvents { get; private set; }
        public LoopingSoundEvent[] ActiveAudioEvents { get; private set; }
        public DelayedSoundEvent[] PulseAudioEvents { get; private set; }
        public DelayedSoundEvent[] BounceAudioEvents { get; private set; }
        public DelayedSoundEvent[] DeactivateAudioEvents { get; private set; }
        public DelayedSoundEvent[] ScriptedInteractionAudioEvents { get; private set; }
        /// <summary>
        /// InitEmptyComponent does not touch this flag. A record whose data leaves it out keeps its
        /// current value, which is false on a new object.
        /// </summary>
        public bool ApplyToSingleProjectile { get; private set; }

        /// <summary>
        /// Walks the eleven arrays in the order they are declared and passes the provider to each
        /// event. The loops assume no array is null; this holds once InitEmptyComponent or Parse
        /// has run. On Empty's zero-length arrays, every loop ends at once.
        /// </summary>
        public override void UpdateReferences(IGameDataProvider gameDataManager)
        {
            for (int i = 0; i < BeginCastingAudioEvents.Length; ++i)
            {
                BeginCastingAudioEvents[i].UpdateReferences(gameDataManager);
            }
            for (int i = 0; i < CastingAudioEvents.Length; ++i)
            {
                CastingAudioEvents[i].UpdateReferences(gameDataManager);
            }
            for (int i = 0; i < ActivateCasterAudioEvents.Length; ++i)
            {
                ActivateCasterAudioEvents[i].UpdateReferences(gameDataManager);
            }
            for (int i = 0; i < ActivateTargetAudioEvents.Length; ++i)
            {
                ActivateTargetAudioEvents[i].UpdateReferences(gameDataManager);
            }
            for (int i = 0; i < HitAudioEvents.Length; ++i)
            {
                HitAudioEvents[i].UpdateReferences(gameDataManager);
            }
            for (int i = 0; i < ImpactAudioEvents.Length; ++i)
            {
                ImpactAudioEvents[i].UpdateReferences(gameDataManager);
            }
            for (int i = 0; i < ActiveAudioEvents.Length; ++i)
            {
                ActiveAudioEvents[i].UpdateReferences(gameDataManager);
            }
            for (int i = 0; i < PulseAudioEvents.Length; ++i)
            {
                PulseAudioEvents[i].UpdateReferences(gameDataManager);
            }
            for (int i = 0; i < BounceAudioEvents.Length; ++i)
            {
                BounceAudioEvents[i].UpdateReferences(gameDataManager);
            }
            for (int i = 0; i < DeactivateAudioEvents.Length; ++i)
            {
                DeactivateAudioEvents[i].UpdateReferences(gameDataManager);
            }
            for (int i = 0; i < ScriptedInteractionAudioEvents.Length; ++i)
            {
                ScriptedInteractionAudioEvents[i].UpdateReferences(gameDataManager);
            }
        }

        /// <summary>
        /// Uses zero-length arrays instead of null, so UpdateReferences and callers can loop over
        /// any list without a null check.
        /// </summary>
        protected override void InitEmptyComponent()
        {
            BeginCastingAudioEvents = new DelayedSoundEvent[0];
            CastingAudioEvents = new LoopingSoundEvent[0];
            ActivateCasterAudioEvents = new DelayedSoundEvent[0];
            ActivateTargetAudioEvents = new DelayedSoundEvent[0];
            HitAudioEvents = new DelayedSoundEvent[0];
            ImpactAudioEvents = new DelayedSoundEvent[0];
            ActiveAudioEvents = new LoopingSoundEvent[0];
            PulseAudioEvents = new DelayedSoundEvent[0];
            BounceAudioEvents = new DelayedSoundEvent[0];
            DeactivateAudioEvents = new DelayedSoundEvent[0];
            ScriptedInteractionAudioEvents = new DelayedSoundEvent[0];
        }

        public override void Parse(JsonTextReader jsonReader)
        {
            // Values the data leaves out read as the empty record's.
            InitEmptyComponent();
            // Reads tokens until the EndObject that closes this component. Property names are
            // compared exactly and case-sensitively, and the value of any unlisted name is passed
            // to DiscardNextBlock instead of being read.
            while (jsonReader.Read())
            {
                if (jsonReader.TokenType == JsonToken.PropertyName)
                {
                    string propertyName = jsonReader.Value as string;
                    if (propertyName.Equals("BeginCastingAudioEvents"))
                    {
                        // A repeated property replaces the earlier array; nothing is merged.
                        BeginCastingAudioEvents = GameDataObject.ParseArray<DelayedSoundEvent>(jsonReader);
                    }
                    else if (propertyName.Equals("CastingAudioEvents"))
                    {
                        CastingAudioEvents = GameDataObject.ParseArray<LoopingSoundEvent>(jsonReader);
                    }
                    else if (propertyName.Equals("ActivateCasterAudioEvents"))
                    {
                        ActivateCasterAudioEvents = GameDataObject.ParseArray<DelayedSoundEvent>(jsonReader);
                    }
                    else if (propertyName.Equals("ActivateTargetAudioEvents"))
                    {
                        ActivateTargetAudioEvents = GameDataObject.ParseArray<DelayedSoundEvent>(jsonReader);
                    }
                    else if (propertyName.Equals("HitAudioEvents"))
                    {
                        HitAudioEvents = GameDataObject.ParseArray<DelayedSoundEvent>(jsonReader);
                    }
                    else if (propertyName.Equals("ImpactAudioEvents"))
                    {
                        ImpactAudioEvents = GameDataObject.ParseArray<DelayedSoundEvent>(jsonReader);
                    }
                    else if (propertyName.Equals("ActiveAudioEvents"))
                    {
                        ActiveAudioEvents = GameDataObject.ParseArray<LoopingSoundEvent>(jsonReader);
                    }
                    else if (propertyName.Equals("PulseAudioEvents"))
                    {
                        PulseAudioEvents = GameDataObject.ParseArray<DelayedSoundEvent>(jsonReader);
                    }
                    else if (propertyName.Equals("BounceAudioEvents"))
                    {
                        BounceAudioEvents = GameDataObject.ParseArray<DelayedSoundEvent>(jsonReader);
                    }
                    else if (propertyName.Equals("DeactivateAudioEvents"))
                    {
                        DeactivateAudioEvents = GameDataObject.ParseArray<DelayedSoundEvent>(jsonReader);
                    }
                    else if (propertyName.Equals("ScriptedInteractionAudioEvents"))
                    {
                        ScriptedInteractionAudioEvents = GameDataObject.ParseArray<DelayedSoundEvent>(jsonReader);
                    }
                    else if (propertyName.Equals("ApplyToSingleProjectile"))
                    {
                        // bool.Parse accepts true or false in any letter case and throws on any
                        // other text, including a null from a JSON null.
                        ApplyToSingleProjectile = bool.Parse(jsonReader.ReadAsString());
                    }
                    else
                    {
                        JsonUtilities.DiscardNextBlock(jsonReader);
                    }
                }
                else if (jsonReader.TokenType == JsonToken.EndObject)
                {
                    // Returning here leaves the reader on this component's own EndObject, so the
                    // caller continues from that token.
                    return;
                }
            }
        }
    }
}
