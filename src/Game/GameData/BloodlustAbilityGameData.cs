using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using OEIFormats.FlowCharts;
using Onyx;
using UnityEngine;

namespace Game.GameData
{
    /// <summary>
    /// Ability record for bloodlust; AbilityManager picks the runtime ability class by this record type. Its values are the generic ability's.
    /// </summary>
    public class BloodlustAbilityGameData : GenericAbilityGameData
    {
        public BloodlustAbilityGameData()
            : base()
        {
        }

        private static BloodlustAbilityGameData s_empty;
        public new static BloodlustAbilityGameData Empty
        {
            get
            {
                if (s_empty == null)
                {
                    s_empty = new BloodlustAbilityGameData();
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
