using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using OEIFormats.FlowCharts;
using Onyx;
using UnityEngine;

namespace Game.GameData
{
    /// <summary>
    /// Ability record for enervating blows; AbilityManager picks the runtime ability class by this record type. Its values are the generic ability's.
    /// </summary>
    public class EnervatingBlowsAbilityGameData : GenericAbilityGameData
    {
        public EnervatingBlowsAbilityGameData()
            : base()
        {
        }

        private static EnervatingBlowsAbilityGameData s_empty;
        public new static EnervatingBlowsAbilityGameData Empty
        {
            get
            {
                if (s_empty == null)
                {
                    s_empty = new EnervatingBlowsAbilityGameData();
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
