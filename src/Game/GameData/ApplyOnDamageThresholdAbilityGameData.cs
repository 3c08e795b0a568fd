using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using OEIFormats.FlowCharts;
using Onyx;
using UnityEngine;

namespace Game.GameData
{
    /// <summary>
    /// Ability record for an ability that applies its effects when damage crosses a threshold; AbilityManager picks the runtime ability class by this record type. Its values are the generic ability's.
    /// </summary>
    public class ApplyOnDamageThresholdAbilityGameData : GenericAbilityGameData
    {
        public ApplyOnDamageThresholdAbilityGameData()
            : base()
        {
        }

        private static ApplyOnDamageThresholdAbilityGameData s_empty;
        public new static ApplyOnDamageThresholdAbilityGameData Empty
        {
            get
            {
                if (s_empty == null)
                {
                    s_empty = new ApplyOnDamageThresholdAbilityGameData();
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
