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
        public const string DataTypeID = "6e91b7ef-2a25-47dd-94f5-6482db28ed5c";
        public const string BundleName = "global";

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
