/*
 * Gathers a character's animation sound data from five components attached to one record: a sound
 * bank name plus animation, AI, footstep and foley entry lists. AssignComponentLinks looks up each
 * component and falls back to that component's shared Empty instance. It must run before the
 * forwarding properties or LoadBank are used, since they read those links directly. The properties
 * pass straight through to the linked components, and LoadBank hands the bank name to
 * AudioEventListGameData.LoadBank for a given owner object.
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
    /// The sounds a character's animations play (events, AI states, footsteps, foley), and the sound bank they come from.
    /// </summary>
    public class AnimationAudioEventListGameData : GameDataObject
    {
        public AnimationAudioEventListGameData()
            : base()
        {
        }

        /// <summary>
        /// Built on first access through InitEmptyGameDataObject and shared by every caller.
        /// </summary>
        private static AnimationAudioEventListGameData s_empty;
        public static AnimationAudioEventListGameData Empty
        {
            get
            {
                if (s_empty == null)
                {
                    s_empty = new AnimationAudioEventListGameData();
                    s_empty.InitEmptyGameDataObject();
                }
                return s_empty;
            }
        }

        public AudioEventListComponent AudioEventListComponent { get; private set; }
        public AnimationAudioComponent AnimationAudioComponent { get; private set; }
        public AnimationAIAudioComponent AnimationAIAudioComponent { get; private set; }
        public FootstepAudioComponent FootstepAudioComponent { get; private set; }
        public FoleyAudioComponent FoleyAudioComponent { get; private set; }

        /// <summary>
        /// Each accessor reads its component at call time, so it throws a NullReferenceException if
        /// AssignComponentLinks has not run yet.
        /// </summary>
        public string SoundBank { get { return AudioEventListComponent.SoundBank; } }
        public AnimationAudioItem[] AnimationAudioEvents { get { return AnimationAudioComponent.AnimationAudioEvents; } }
        public AnimationAIAudioItem[] AnimationAIAudioEvents { get { return AnimationAIAudioComponent.AnimationAIAudioEvents; } }
        public FootstepAudioItem[] FootstepAudioEvents { get { return FootstepAudioComponent.FootstepAudioEvents; } }
        public FoleyAudioItem[] FoleyAudioEvents { get { return FoleyAudioComponent.FoleyAudioEvents; } }

        /// <summary>
        /// Loads the list's sound bank for the owner.
        /// </summary>
        public void LoadBank(GameObject owner)
        {
            // With no audio event list component, the bank name comes from the shared empty
            // component.
            AudioEventListGameData.LoadBank(owner, SoundBank);
        }

        /// <summary>
        /// A missing component is swapped for the shared empty one, so the accessors never see null.
        /// </summary>
        public override void AssignComponentLinks()
        {
            // The base links are assigned first, before this class's own lookups.
            base.AssignComponentLinks();

            // The as cast yields null both when the component is absent and when it has another
            // type; either way the fallback below applies.
            AudioEventListComponent = GetComponent(typeof(AudioEventListComponent)) as AudioEventListComponent;
            if (AudioEventListComponent == null)
            {
                AudioEventListComponent = Game.GameData.AudioEventListComponent.Empty;
            }

            AnimationAudioComponent = GetComponent(typeof(AnimationAudioComponent)) as AnimationAudioComponent;
            if (AnimationAudioComponent == null)
            {
                AnimationAudioComponent = Game.GameData.AnimationAudioComponent.Empty;
            }

            AnimationAIAudioComponent = GetComponent(typeof(AnimationAIAudioComponent)) as AnimationAIAudioComponent;
            if (AnimationAIAudioComponent == null)
            {
                AnimationAIAudioComponent = Game.GameData.AnimationAIAudioComponent.Empty;
            }

            FootstepAudioComponent = GetComponent(typeof(FootstepAudioComponent)) as FootstepAudioComponent;
            if (FootstepAudioComponent == null)
            {
                FootstepAudioComponent = Game.GameData.FootstepAudioComponent.Empty;
            }

            FoleyAudioComponent = GetComponent(typeof(FoleyAudioComponent)) as FoleyAudioComponent;
            if (FoleyAudioComponent == null)
            {
                FoleyAudioComponent = Game.GameData.FoleyAudioComponent.Empty;
            }
        }
    }
}
