using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using OEIFormats.FlowCharts;
using Onyx;
using UnityEngine;

namespace Game.GameData
{
    /// <summary>
    /// Record type ChantGameData.
    /// </summary>
    public class ChantGameData : GenericAbilityGameData
    {
        public ChantGameData()
            : base()
        {
        }

        private static ChantGameData s_empty;
        public new static ChantGameData Empty
        {
            get
            {
                if (s_empty == null)
                {
                    s_empty = new ChantGameData();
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
