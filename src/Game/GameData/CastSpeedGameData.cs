using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using OEIFormats.FlowCharts;
using Onyx;
using UnityEngine;

namespace Game.GameData
{
    /// <summary>
    /// How long casting takes for abilities of this speed.
    /// </summary>
    public class CastSpeedGameData : GameDataObject
    {
        public CastSpeedGameData()
            : base()
        {
        }

        private static CastSpeedGameData s_empty;
        public static CastSpeedGameData Empty
        {
            get
            {
                if (s_empty == null)
                {
                    s_empty = new CastSpeedGameData();
                    s_empty.InitEmptyGameDataObject();
                }
                return s_empty;
            }
        }

        public CastSpeedComponent CastSpeedComponent { get; private set; }

        public float Duration { get { return CastSpeedComponent.Duration; } }

        /// <summary>
        /// A missing component is swapped for the shared empty one, so the accessors never see null.
        /// </summary>
        public override void AssignComponentLinks()
        {
            base.AssignComponentLinks();

            CastSpeedComponent = GetComponent(typeof(CastSpeedComponent)) as CastSpeedComponent;
            if (CastSpeedComponent == null)
            {
                CastSpeedComponent = Game.GameData.CastSpeedComponent.Empty;
            }
        }
    }
}
