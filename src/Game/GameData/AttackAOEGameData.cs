using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using OEIFormats.FlowCharts;
using Onyx;
using UnityEngine;

namespace Game.GameData
{
    /// <summary>
    /// Record type AttackAOEGameData.
    /// </summary>
    public class AttackAOEGameData : AttackBaseGameData
    {
        public new const string DataTypeID = "69ecc07b-f70e-4efa-a4bc-c972baeaee2c";
        public new const string BundleName = "abilities";

        public AttackAOEGameData()
            : base()
        {
        }

        private static AttackAOEGameData s_empty;
        public new static AttackAOEGameData Empty
        {
            get
            {
                if (s_empty == null)
                {
                    s_empty = new AttackAOEGameData();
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
