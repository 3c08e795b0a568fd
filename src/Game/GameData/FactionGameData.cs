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
        public const string DataTypeID = "e7b2bb2a-99a8-41cb-b0f2-6f1fb973d5ac";
        public const string BundleName = "factions";

        public FactionGameData()
            : base()
        {
        }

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
        public string GetDisplayName() { return FactionComponent.GetDisplayName(); }
        public string GetDisplayName(Gender gender) { return FactionComponent.GetDisplayName(gender); }
        public int Description { get { return FactionComponent.Description; } }
        public string GetDescription() { return FactionComponent.GetDescription(); }
        public string GetDescription(Gender gender) { return FactionComponent.GetDescription(gender); }
        public string Icon { get { return FactionComponent.Icon; } }
        public string IconRound { get { return FactionComponent.IconRound; } }
        public int Positive { get { return FactionComponent.Positive; } }
        public int Negative { get { return FactionComponent.Negative; } }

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
                FactionComponent = Game.GameData.FactionComponent.Empty;
            }
        }
    }
}
