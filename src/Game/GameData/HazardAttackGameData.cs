using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using OEIFormats.FlowCharts;
using Onyx;
using UnityEngine;

namespace Game.GameData
{
    /// <summary>
    /// Record whose values are read through HazardAttackComponent.
    /// </summary>
    public class HazardAttackGameData : AttackBaseGameData
    {
        public HazardAttackGameData()
            : base()
        {
        }

        private static HazardAttackGameData s_empty;
        public new static HazardAttackGameData Empty
        {
            get
            {
                if (s_empty == null)
                {
                    s_empty = new HazardAttackGameData();
                    s_empty.InitEmptyGameDataObject();
                }
                return s_empty;
            }
        }

        public HazardAttackComponent HazardAttackComponent { get; private set; }

        public string TrapPrefab { get { return HazardAttackComponent.TrapPrefab; } }

        /// <summary>
        /// A missing component is swapped for the shared empty one, so the accessors never see null.
        /// </summary>
        public override void AssignComponentLinks()
        {
            base.AssignComponentLinks();

            HazardAttackComponent = GetComponent(typeof(HazardAttackComponent)) as HazardAttackComponent;
            if (HazardAttackComponent == null)
            {
                HazardAttackComponent = Game.GameData.HazardAttackComponent.Empty;
            }
        }
    }
}
