using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using OEIFormats.FlowCharts;
using Onyx;
using UnityEngine;

namespace Game.GameData
{
    /// <summary>
    /// Record type ConsumableGameData.
    /// </summary>
    public class ConsumableGameData : EquippableGameData
    {
        public new const string DataTypeID = "5364fbc9-5438-40df-9e30-391382259cdb";
        public new const string BundleName = "items";

        public ConsumableGameData()
            : base()
        {
        }

        private static ConsumableGameData s_empty;
        public new static ConsumableGameData Empty
        {
            get
            {
                if (s_empty == null)
                {
                    s_empty = new ConsumableGameData();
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
