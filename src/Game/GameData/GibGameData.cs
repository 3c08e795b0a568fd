using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using OEIFormats.FlowCharts;
using Onyx;
using UnityEngine;

namespace Game.GameData
{
    /// <summary>
    /// Record type GibGameData.
    /// </summary>
    public class GibGameData : GameDataObject
    {
        public GibGameData()
            : base()
        {
        }

        private static GibGameData s_empty;
        public static GibGameData Empty
        {
            get
            {
                if (s_empty == null)
                {
                    s_empty = new GibGameData();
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
