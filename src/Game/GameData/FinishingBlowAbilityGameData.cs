using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using OEIFormats.FlowCharts;
using Onyx;
using UnityEngine;

namespace Game.GameData
{
    /// <summary>
    /// A finishing blow: below which health ratio it applies, its base damage bonus and the bonus per percent of missing health.
    /// </summary>
    public class FinishingBlowAbilityGameData : GenericAbilityGameData
    {
        public FinishingBlowAbilityGameData()
            : base()
        {
        }

        private static FinishingBlowAbilityGameData s_empty;
        public new static FinishingBlowAbilityGameData Empty
        {
            get
            {
                if (s_empty == null)
                {
                    s_empty = new FinishingBlowAbilityGameData();
                    s_empty.InitEmptyGameDataObject();
                }
                return s_empty;
            }
        }

        public FinishingBlowAbilityComponent FinishingBlowAbilityComponent { get; private set; }

        public float TargetHealthRatio { get { return FinishingBlowAbilityComponent.TargetHealthRatio; } }
        public float BaseDamageMultiplier { get { return FinishingBlowAbilityComponent.BaseDamageMultiplier; } }
        public float BonusDamageMultiplierPerPercent { get { return FinishingBlowAbilityComponent.BonusDamageMultiplierPerPercent; } }

        /// <summary>
        /// A missing component is swapped for the shared empty one, so the accessors never see null.
        /// </summary>
        public override void AssignComponentLinks()
        {
            base.AssignComponentLinks();

            FinishingBlowAbilityComponent = GetComponent(typeof(FinishingBlowAbilityComponent)) as FinishingBlowAbilityComponent;
            if (FinishingBlowAbilityComponent == null)
            {
                FinishingBlowAbilityComponent = Game.GameData.FinishingBlowAbilityComponent.Empty;
            }
        }
    }
}
