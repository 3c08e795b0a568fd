using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using OEIFormats.FlowCharts;
using Onyx;
using UnityEngine;

namespace Game.GameData
{
    /// <summary>
    /// An ability that moves its targets: whether they are taken to the abduction waypoint and whether range limits the abduction.
    /// </summary>
    public class CoordinatedPositioningAbilityGameData : GenericAbilityGameData
    {
        public CoordinatedPositioningAbilityGameData()
            : base()
        {
        }

        private static CoordinatedPositioningAbilityGameData s_empty;
        public new static CoordinatedPositioningAbilityGameData Empty
        {
            get
            {
                if (s_empty == null)
                {
                    s_empty = new CoordinatedPositioningAbilityGameData();
                    s_empty.InitEmptyGameDataObject();
                }
                return s_empty;
            }
        }

        public CoordinatedPositioningAbilityComponent CoordinatedPositioningAbilityComponent { get; private set; }

        public bool TeleportToAbductionWaypoint { get { return CoordinatedPositioningAbilityComponent.TeleportToAbductionWaypoint; } }
        public bool UnlimitedAbductionRange { get { return CoordinatedPositioningAbilityComponent.UnlimitedAbductionRange; } }

        /// <summary>
        /// A missing component is swapped for the shared empty one, so the accessors never see null.
        /// </summary>
        public override void AssignComponentLinks()
        {
            base.AssignComponentLinks();

            CoordinatedPositioningAbilityComponent = GetComponent(typeof(CoordinatedPositioningAbilityComponent)) as CoordinatedPositioningAbilityComponent;
            if (CoordinatedPositioningAbilityComponent == null)
            {
                CoordinatedPositioningAbilityComponent = Game.GameData.CoordinatedPositioningAbilityComponent.Empty;
            }
        }
    }
}
