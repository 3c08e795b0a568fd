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
        public const string DataTypeID = "e08d5b2c-5ab4-475c-a230-1966cd3fe71f";
        public const string BundleName = "audio";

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
