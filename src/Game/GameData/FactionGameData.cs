/*
 * Wraps a FactionComponent in a game data object and passes its values through. After
 * AssignComponentLinks, FactionComponent is the record's own component or the shared empty one, so
 * every pass-through property is safe to read. GetName fulfils IDisplayName by returning the
 * gender-specific display name.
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
    /// A faction the player has reputation with: its names and icons (square and round).
    /// </summary>
    public class FactionGameData : GameDataObject, IDisplayName
    {
        public FactionGameData()
            : base()
        {
        }

        /// <summary>
        /// One lazily built instance shared by every caller; InitEmptyGameDataObject prepares it.
        /// </summary>
        private static FactionGameData s_empty;
        public static FactionGameData Empty
        {
            get
            {
                if (s_empty == null)
                {
                    s_empty = new FactionGameData();
                    s_empty.InitEmptyGameDataObject();
                }
                return s_empty;
            }
        }

        public FactionComponent FactionComponent { get; private set; }

        public int DisplayName { get { return FactionComponent.DisplayName; } }
        public string GetDisplayName(Gender gender) { return FactionComponent.GetDisplayName(gender); }
        public int Description { get { return FactionComponent.Description; } }
        public string Icon { get { return FactionComponent.Icon; } }
        public string IconRound { get { return FactionComponent.IconRound; } }
        public int Positive { get { return FactionComponent.Positive; } }
        public int Negative { get { return FactionComponent.Negative; } }

        /// <summary>
        /// Same result as GetDisplayName; it exists so the faction can be used through
        /// IDisplayName.
        /// </summary>
        public string GetName(Gender gender)
        {
            return GetDisplayName(gender);
        }

        /// <summary>
        /// A missing component is swapped for the shared empty one, so the accessors never see null.
        /// </summary>
        public override void AssignComponentLinks()
        {
            base.AssignComponentLinks();

            FactionComponent = GetComponent(typeof(FactionComponent)) as FactionComponent;
            if (FactionComponent == null)
            {
                // With the empty component, DisplayName and Description read as -1, and the icons
                // read as null.
                FactionComponent = Game.GameData.FactionComponent.Empty;
            }
        }
    }
}
