using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using OEIFormats.FlowCharts;
using Onyx;
using UnityEngine;

namespace Game.GameData
{
    /// <summary>
    /// A beam attack; it is treated like a ranged attack where range matters.
    /// </summary>
    public class AttackBeamGameData : AttackBaseGameData
    {
        public AttackBeamGameData()
            : base()
        {
        }

        private static AttackBeamGameData s_empty;
        public new static AttackBeamGameData Empty
        {
            get
            {
                if (s_empty == null)
                {
                    s_empty = new AttackBeamGameData();
                    s_empty.InitEmptyGameDataObject();
                }
                return s_empty;
            }
        }



        /// <summary>
        /// A missing component is swapped for the shared empty one, so the accessors never see null.
        /// </summary>
        public override void AssignComponentLinks()
        {
            base.AssignComponentLinks();
        }
    }
}
