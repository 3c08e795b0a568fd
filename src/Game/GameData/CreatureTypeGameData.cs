using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using OEIFormats.FlowCharts;
using Onyx;
using UnityEngine;

namespace Game.GameData
{
    /// <summary>
    /// Record type CreatureTypeGameData.
    /// </summary>
    public class CreatureTypeGameData : GameDataObject
    {
        public const string DataTypeID = "37870f5b-690b-465e-a617-c6cd91c27488";
        public const string BundleName = "characters";

        public CreatureTypeGameData()
            : base()
        {
        }

        private static CreatureTypeGameData s_empty;
        public static CreatureTypeGameData Empty
        {
            get
            {
                if (s_empty == null)
                {
                    s_empty = new CreatureTypeGameData();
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
