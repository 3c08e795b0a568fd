/*
 * Exposes a challenge record's values by forwarding each property and text lookup to the
 * ChallengeComponent that AssignComponentLinks attaches, or to ChallengeComponent.Empty when the
 * record has none.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using OEIFormats.FlowCharts;
using Onyx;
using UnityEngine;

namespace Game.GameData
{
    /// <summary>
    /// A challenge the player can complete; achievements build on it.
    /// </summary>
    public class ChallengeGameData : GameDataObject
    {
        public ChallengeGameData()
            : base()
        {
        }

        private static ChallengeGameData s_empty;
        /// <summary>
        /// Created once on first access through InitEmptyGameDataObject and shared by every caller.
        /// </summary>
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
        /// Set only by AssignComponentLinks; every accessor below reads through it, so they return
        /// the component's values, such as -1 ids when the fallback Empty component is in use.
        /// </summary>
        public ChallengeComponent ChallengeComponent { get; private set; }

        public int DisplayName { get { return ChallengeComponent.DisplayName; } }
        public string GetDisplayName() { return ChallengeComponent.GetDisplayName(); }
        public int Description { get { return ChallengeComponent.Description; } }
        public string GetDescription() { return ChallengeComponent.GetDescription(); }
        public string Icon { get { return ChallengeComponent.Icon; } }
        public int NewGameBonusPoints { get { return ChallengeComponent.NewGameBonusPoints; } }
        public bool Hidden { get { return ChallengeComponent.Hidden; } }

        /// <summary>
        /// Returns the description text unchanged, the same string GetDescription gives.
        /// </summary>
        public string GetDisplayDescription()
        {
            return GetDescription();
        }

        /// <summary>
        /// A missing component is swapped for the shared empty one, so the accessors never see null.
        /// </summary>
        public override void AssignComponentLinks()
        {
            base.AssignComponentLinks();

            // The as cast makes a component of another type count as missing.
            ChallengeComponent = GetComponent(typeof(ChallengeComponent)) as ChallengeComponent;
            if (ChallengeComponent == null)
            {
                ChallengeComponent = Game.GameData.ChallengeComponent.Empty;
            }
        }
    }
}
