using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using OEIFormats.FlowCharts;
using Onyx;
using UnityEngine;

namespace Game.GameData
{
    /// <summary>
    /// Record type CityGameData.
    /// </summary>
    public class CityGameData : GameDataObject
    {
        public const string DataTypeID = "d375597c-3a16-4b45-a908-99198ff085da";
        public const string BundleName = "world";

        public CityGameData()
            : base()
        {
        }

        private static CityGameData s_empty;
        public static CityGameData Empty
        {
            get
            {
                if (s_empty == null)
                {
                    s_empty = new CityGameData();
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
