using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using OEIFormats.FlowCharts;
using Onyx;
using UnityEngine;

namespace Game.GameData
{
    /// <summary>
    /// Ability record for an ability that makes an extra attack when it misses and when it ends; AbilityManager picks the runtime ability class by this record type. Its values are the generic ability's.
    /// </summary>
    public class GenericAbilityWithExtraAttackOnMissAndEndGameData : GenericAbilityGameData
    {
        public GenericAbilityWithExtraAttackOnMissAndEndGameData()
            : base()
        {
        }

        private static GenericAbilityWithExtraAttackOnMissAndEndGameData s_empty;
        public new static GenericAbilityWithExtraAttackOnMissAndEndGameData Empty
        {
            get
            {
                if (s_empty == null)
                {
                    s_empty = new GenericAbilityWithExtraAttackOnMissAndEndGameData();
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
