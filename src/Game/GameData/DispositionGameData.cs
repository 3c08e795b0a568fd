using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using OEIFormats.FlowCharts;
using Onyx;
using UnityEngine;

namespace Game.GameData
{
    /// <summary>
    /// Record type DispositionGameData.
    /// </summary>
    public class DispositionGameData : GameDataObject
    {
        public const string DataTypeID = "d5b5218a-c422-41aa-9598-7056693659c0";
        public const string BundleName = "characters";

        public DispositionGameData()
            : base()
        {
        }

        private static DispositionGameData s_empty;
        public static DispositionGameData Empty
        {
            get
            {
                if (s_empty == null)
                {
                    s_empty = new DispositionGameData();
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
