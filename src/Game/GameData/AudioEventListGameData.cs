using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using OEIFormats.FlowCharts;
using Onyx;
using UnityEngine;

namespace Game.GameData
{
    /// <summary>
    /// A list of audio events and the sound bank they are in; also loads and unloads such banks for their users.
    /// </summary>
    public class AudioEventListGameData : GameDataObject
    {
        public AudioEventListGameData()
            : base()
        {
        }

        private static AudioEventListGameData s_empty;
        public static AudioEventListGameData Empty
        {
            get
            {
                if (s_empty == null)
                {
                    s_empty = new AudioEventListGameData();
                    s_empty.InitEmptyGameDataObject();
                }
                return s_empty;
            }
        }

        public AudioEventListComponent AudioEventListComponent { get; private set; }

        public string SoundBank { get { return AudioEventListComponent.SoundBank; } }

        /// <summary>
        /// Loads a sound bank for an object that is about to play events from it (through the
        /// global audio manager, which counts the users of each bank).
        /// </summary>
        public static void LoadBank(GameObject owner, string soundBank)
        {
            if (!string.IsNullOrEmpty(soundBank))
            {
                SingletonBehavior<GlobalAudioManager>.Instance.LoadBank(soundBank, true);
            }
        }

        public static void UnloadBank(GameObject owner, string soundBank)
        {
            if (!string.IsNullOrEmpty(soundBank))
            {
                SingletonBehavior<GlobalAudioManager>.Instance.UnloadBank(soundBank);
            }
        }

        /// <summary>
        /// A missing component is swapped for the shared empty one, so the accessors never see null.
        /// </summary>
        public override void AssignComponentLinks()
        {
            base.AssignComponentLinks();

            AudioEventListComponent = GetComponent(typeof(AudioEventListComponent)) as AudioEventListComponent;
            if (AudioEventListComponent == null)
            {
                AudioEventListComponent = Game.GameData.AudioEventListComponent.Empty;
            }
        }
    }
}
