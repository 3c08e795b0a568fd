/*
 * Gathers one record's audio settings from four components: the global music strings plus the
 * ability, foley and status effect audio parts. AssignComponentLinks looks up each component after
 * the base linking, and puts the type's shared Empty in place of any that is absent. Because of
 * that, the music getters and the reference class read through the components with no null checks.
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
    /// Audio settings the audio managers read (music, ability, foley and status effect audio).
    /// </summary>
    public class AudioManagerSettingsGameData : GameDataObject
    {
        /// <summary>
        /// The type GUID that AudioManagerSettingsGameDataReference turns into the only data type
        /// it accepts.
        /// </summary>
        public const string DataTypeID = "eb92ef39-6865-4e59-bf7c-8aefda87dc52";

        public AudioManagerSettingsGameData()
            : base()
        {
        }

        private static AudioManagerSettingsGameData s_empty;
        /// <summary>
        /// Made on first access and shared. It is what a reference resolves to when its record
        /// cannot be found.
        /// </summary>
        public static AudioManagerSettingsGameData Empty
        {
            get
            {
                if (s_empty == null)
                {
                    s_empty = new AudioManagerSettingsGameData();
                    s_empty.InitEmptyGameDataObject();
                }
                return s_empty;
            }
        }

        public AudioManagerSettingsComponent AudioManagerSettingsComponent { get; private set; }
        public AbilityAudioComponent AbilityAudioComponent { get; private set; }
        public FoleySettingsAudioComponent FoleySettingsAudioComponent { get; private set; }
        public StatusEffectsAudioComponent StatusEffectsAudioComponent { get; private set; }

        public string GlobalMusicEvent { get { return AudioManagerSettingsComponent.GlobalMusicEvent; } }
        public string GlobalMusicStateGroup { get { return AudioManagerSettingsComponent.GlobalMusicStateGroup; } }

        /// <summary>
        /// A missing component is swapped for the shared empty one, so the accessors never see null.
        /// </summary>
        public override void AssignComponentLinks()
        {
            // Base linking runs before this record's own component lookups.
            base.AssignComponentLinks();

            AudioManagerSettingsComponent = GetComponent(typeof(AudioManagerSettingsComponent)) as AudioManagerSettingsComponent;
            if (AudioManagerSettingsComponent == null)
            {
                AudioManagerSettingsComponent = Game.GameData.AudioManagerSettingsComponent.Empty;
            }

            // Each lookup falls back on its own. For example, a record holding only the foley
            // component still gets Empty for the other three, while its foley part stays real.
            AbilityAudioComponent = GetComponent(typeof(AbilityAudioComponent)) as AbilityAudioComponent;
            if (AbilityAudioComponent == null)
            {
                AbilityAudioComponent = Game.GameData.AbilityAudioComponent.Empty;
            }

            FoleySettingsAudioComponent = GetComponent(typeof(FoleySettingsAudioComponent)) as FoleySettingsAudioComponent;
            if (FoleySettingsAudioComponent == null)
            {
                FoleySettingsAudioComponent = Game.GameData.FoleySettingsAudioComponent.Empty;
            }

            StatusEffectsAudioComponent = GetComponent(typeof(StatusEffectsAudioComponent)) as StatusEffectsAudioComponent;
            if (StatusEffectsAudioComponent == null)
            {
                StatusEffectsAudioComponent = Game.GameData.StatusEffectsAudioComponent.Empty;
            }
        }
    }
}
