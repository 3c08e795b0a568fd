using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using OEIFormats.FlowCharts;
using Onyx;
using UnityEngine;

namespace Game.GameData
{
    /// <summary>
    /// The blood effects a kind of creature sprays when hit by each physical damage type.
    /// </summary>
    public class BloodGameData : GameDataObject
    {
        public BloodGameData()
            : base()
        {
        }

        private static BloodGameData s_empty;
        public static BloodGameData Empty
        {
            get
            {
                if (s_empty == null)
                {
                    s_empty = new BloodGameData();
                    s_empty.InitEmptyGameDataObject();
                }
                return s_empty;
            }
        }

        public BloodComponent BloodComponent { get; private set; }

        public string SlashEffect { get { return BloodComponent.SlashEffect; } }
        public string PierceEffect { get { return BloodComponent.PierceEffect; } }
        public string CrushEffect { get { return BloodComponent.CrushEffect; } }

        /// <summary>
        /// A missing component is swapped for the shared empty one, so the accessors never see null.
        /// </summary>
        public override void AssignComponentLinks()
        {
            base.AssignComponentLinks();

            BloodComponent = GetComponent(typeof(BloodComponent)) as BloodComponent;
            if (BloodComponent == null)
            {
                BloodComponent = Game.GameData.BloodComponent.Empty;
            }
        }
    }
}
