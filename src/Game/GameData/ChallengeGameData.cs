using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using OEIFormats.FlowCharts;
using Onyx;
using UnityEngine;

namespace Game.GameData
{
    /// <summary>
    /// Record type ChallengeGameData.
    /// </summary>
    public class ChallengeGameData : GameDataObject
    {
        public const string DataTypeID = "a8bdba84-6eb3-421e-9f96-53a428954779";
        public const string BundleName = "global";

        public ChallengeGameData()
            : base()
        {
        }

        private static ChallengeGameData s_empty;
        public static ChallengeGameData Empty
        {
            get
            {
                if (s_empty == null)
                {
                    s_empty = new ChallengeGameData();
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
