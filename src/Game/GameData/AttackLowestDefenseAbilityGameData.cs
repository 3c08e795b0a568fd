using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using OEIFormats.FlowCharts;
using Onyx;
using UnityEngine;

namespace Game.GameData
{
    /// <summary>
    /// Ability record for an ability whose attack targets the lowest defense; AbilityManager picks the runtime ability class by this record type. Its values are the generic ability's.
    /// </summary>
    public class AttackLowestDefenseAbilityGameData : GenericAbilityGameData
    {
        public AttackLowestDefenseAbilityGameData()
            : base()
        {
        }

        private static AttackLowestDefenseAbilityGameData s_empty;
        public new static AttackLowestDefenseAbilityGameData Empty
        {
            get
            {
                if (s_empty == null)
                {
                    s_empty = new AttackLowestDefenseAbilityGameData();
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
