/*
 * Exposes an ability's audio as one record built from two components. The sound bank comes from
 * AudioEventListComponent; every event array and the single-projectile flag come from
 * AbilityAudioEventListComponent. AssignComponentLinks has to run before any accessor is read,
 * because the accessors dereference the component properties it sets.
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
    /// The sounds of an ability at each of its moments, and the sound bank they come from.
    /// </summary>
    public class AbilityAudioEventListGameData : GameDataObject
    {
        public AbilityAudioEventListGameData()
            : base()
        {
        }

        /// <summary>
        /// Built on first access and then returned to every caller.
        /// </summary>
        private static AbilityAudioEventListGameData s_empty;
        public static AbilityAudioEventListGameData Empty
        {
            get
            {
                if (s_empty == null)
                {
                    s_empty = new AbilityAudioEventListGameData();
                    s_empty.InitEmptyGameDataObject();
                }
                return s_empty;
            }
        }

        public AudioEventListComponent AudioEventListComponent { get; private set; }
        public AbilityAudioEventListComponent AbilityAudioEventListComponent { get; private set; }

        /// <summary>
        /// Each accessor forwards to a component without copying. An array returned here is the
        /// component's own array, so edits to its elements show up for every reader.
        /// </summary>
        public string SoundBank { get { return AudioEventListComponent.SoundBank; } }
        public DelayedSoundEvent[] BeginCastingAudioEvents { get { return AbilityAudioEventListComponent.BeginCastingAudioEvents; } }
        public LoopingSoundEvent[] CastingAudioEvents { get { return AbilityAudioEventListComponent.CastingAudioEvents; } }
        public DelayedSoundEvent[] ActivateCasterAudioEvents { get { return AbilityAudioEventListComponent.ActivateCasterAudioEvents; } }
        public DelayedSoundEvent[] ActivateTargetAudioEvents { get { return AbilityAudioEventListComponent.ActivateTargetAudioEvents; } }
        public DelayedSoundEvent[] HitAudioEvents { get { return AbilityAudioEventListComponent.HitAudioEvents; } }
        public DelayedSoundEvent[] ImpactAudioEvents { get { return AbilityAudioEventListComponent.ImpactAudioEvents; } }
        public LoopingSoundEvent[] ActiveAudioEvents { get { return AbilityAudioEventListComponent.ActiveAudioEvents; } }
        public DelayedSoundEvent[] PulseAudioEvents { get { return AbilityAudioEventListComponent.PulseAudioEvents; } }
        public DelayedSoundEvent[] BounceAudioEvents { get { return AbilityAudioEventListComponent.BounceAudioEvents; } }
        public DelayedSoundEvent[] DeactivateAudioEvents { get { return AbilityAudioEventListComponent.DeactivateAudioEvents; } }
        public DelayedSoundEvent[] ScriptedInteractionAudioEvents { get { return AbilityAudioEventListComponent.ScriptedInteractionAudioEvents; } }
        public bool ApplyToSingleProjectile { get { return AbilityAudioEventListComponent.ApplyToSingleProjectile; } }

        /// <summary>
        /// A missing component is swapped for the shared empty one, so the accessors never see null.
        /// </summary>
        public override void AssignComponentLinks()
        {
            base.AssignComponentLinks();

            // The as-cast yields null both when no component is found and when the lookup returns
            // another type; both cases fall back to Empty.
            AudioEventListComponent = GetComponent(typeof(AudioEventListComponent)) as AudioEventListComponent;
            if (AudioEventListComponent == null)
            {
                AudioEventListComponent = Game.GameData.AudioEventListComponent.Empty;
            }

            AbilityAudioEventListComponent = GetComponent(typeof(AbilityAudioEventListComponent)) as AbilityAudioEventListComponent;
            if (AbilityAudioEventListComponent == null)
            {
                // After this the component is never null. A record without ability audio data
                // shares Empty's zero-length arrays and false flag with every other such record.
                AbilityAudioEventListComponent = Game.GameData.AbilityAudioEventListComponent.Empty;
            }
        }
    }
}
