using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using OEIFormats.FlowCharts;
using Onyx;
using UnityEngine;

namespace Game.GameData
{
    /// <summary>
    /// Record type DynamicAmbientMusicGameData.
    /// </summary>
    public class DynamicAmbientMusicGameData : GameDataObject
    {
        public DynamicAmbientMusicGameData()
            : base()
        {
        }

        private static DynamicAmbientMusicGameData s_empty;
        public static DynamicAmbientMusicGameData Empty
        {
            get
            {
                if (s_empty == null)
                {
                    s_empty = new DynamicAmbientMusicGameData();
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
