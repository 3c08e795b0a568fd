using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using OEIFormats.FlowCharts;
using Onyx;
using UnityEngine;

namespace Game.GameData
{
    /// <summary>
    /// Record whose values are read through AbilityModComponent.
    /// </summary>
    public class AbilityModGameData : GameDataObject
    {
        public AbilityModGameData()
            : base()
        {
        }

        private static AbilityModGameData s_empty;
        public static AbilityModGameData Empty
        {
            get
            {
                if (s_empty == null)
                {
                    s_empty = new AbilityModGameData();
                    s_empty.InitEmptyGameDataObject();
                }
                return s_empty;
            }
        }

        public AbilityModComponent AbilityModComponent { get; private set; }

        public AbilityModType Type { get { return AbilityModComponent.Type; } }
        public float Value { get { return AbilityModComponent.Value; } }
        public List<StatusEffectGameData> StatusEffects { get { return AbilityModComponent.StatusEffects; } }
        public ReplacedVisualEffect[] ReplacedVisualEffects { get { return AbilityModComponent.ReplacedVisualEffects; } }


        /// <summary>
        /// A line for tooltips: the kind of change and its value.
        /// </summary>
        public string GetString(GameObject owner)
        {
            return Type.ToString() + ": " + Value.ToString("0.##");
        }

        /// <summary>
        /// A missing component is swapped for the shared empty one, so the accessors never see null.
        /// </summary>
        public override void AssignComponentLinks()
        {
            base.AssignComponentLinks();

            AbilityModComponent = GetComponent(typeof(AbilityModComponent)) as AbilityModComponent;
            if (AbilityModComponent == null)
            {
                AbilityModComponent = Game.GameData.AbilityModComponent.Empty;
            }
        }
    }
}
