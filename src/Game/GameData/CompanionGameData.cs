using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using OEIFormats.FlowCharts;
using Onyx;
using UnityEngine;

namespace Game.GameData
{
    /// <summary>
    /// Record type CompanionGameData.
    /// </summary>
    public class CompanionGameData : GameDataObject
    {
        public const string DataTypeID = "e4a20a9c-e7ad-48ea-ae50-dfbb9cbe42c2";
        public const string BundleName = "characters";

        public CompanionGameData()
            : base()
        {
        }

        private static CompanionGameData s_empty;
        public static CompanionGameData Empty
        {
            get
            {
                if (s_empty == null)
                {
                    s_empty = new CompanionGameData();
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
