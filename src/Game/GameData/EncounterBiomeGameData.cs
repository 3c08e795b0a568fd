using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using OEIFormats.FlowCharts;
using Onyx;
using UnityEngine;

namespace Game.GameData
{
    /// <summary>
    /// A biome world map encounters take place in; encounters and conditionals compare it by identity.
    /// </summary>
    public class EncounterBiomeGameData : GameDataObject
    {
        public EncounterBiomeGameData()
            : base()
        {
        }

        private static EncounterBiomeGameData s_empty;
        public static EncounterBiomeGameData Empty
        {
            get
            {
                if (s_empty == null)
                {
                    s_empty = new EncounterBiomeGameData();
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
