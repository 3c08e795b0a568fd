/*
 * Wraps one creature type record for game code: its name, base stats, blood and animation audio
 * accessors all read through CreatureTypeComponent. AssignComponentLinks sets that property from
 * the record's components, so it has to run before any accessor is read, because the property is
 * null until then.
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
    /// A kind of creature: its name and base stats.
    /// </summary>
    public class CreatureTypeGameData : GameDataObject, IDisplayName
    {
        public CreatureTypeGameData()
            : base()
        {
        }

        private static CreatureTypeGameData s_empty;
        /// <summary>
        /// Built on first read by running InitEmptyGameDataObject on a new instance; after that,
        /// every caller gets this same object.
        /// </summary>
        public static CreatureTypeGameData Empty
        {
            get
            {
                if (s_empty == null)
                {
                    s_empty = new CreatureTypeGameData();
                    s_empty.InitEmptyGameDataObject();
                }
                return s_empty;
            }
        }

        public CreatureTypeComponent CreatureTypeComponent { get; private set; }

        public int DisplayName { get { return CreatureTypeComponent.DisplayName; } }
        public string GetDisplayName(Gender gender) { return CreatureTypeComponent.GetDisplayName(gender); }
        public BaseStatsGameData BaseStats { get { return CreatureTypeComponent.BaseStats; } }
        public BloodGameData BloodData { get { return CreatureTypeComponent.BloodData; } }
        public AnimationAudioEventListGameData AnimationAudioEventList { get { return CreatureTypeComponent.AnimationAudioEventList; } }

        /// <summary>
        /// Returns exactly what GetDisplayName(gender) returns, which is the gendered text for
        /// DisplayName.
        /// </summary>
        public string GetName(Gender gender)
        {
            return GetDisplayName(gender);
        }

        /// <summary>
        /// A missing component is swapped for the shared empty one, so the accessors never see null.
        /// </summary>
        public override void AssignComponentLinks()
        {
            base.AssignComponentLinks();

            CreatureTypeComponent = GetComponent(typeof(CreatureTypeComponent)) as CreatureTypeComponent;
            if (CreatureTypeComponent == null)
            {
                CreatureTypeComponent = Game.GameData.CreatureTypeComponent.Empty;
            }
        }
    }
}
