using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using OEIFormats.FlowCharts;
using Onyx;
using UnityEngine;

namespace Game.GameData
{
    /// <summary>
    /// A city: its name and whether ships can be repaired and upgraded there.
    /// </summary>
    public class CityGameData : GameDataObject, IDisplayName
    {
        public CityGameData()
            : base()
        {
        }

        private static CityGameData s_empty;
        public static CityGameData Empty
        {
            get
            {
                if (s_empty == null)
                {
                    s_empty = new CityGameData();
                    s_empty.InitEmptyGameDataObject();
                }
                return s_empty;
            }
        }

        public CityComponent CityComponent { get; private set; }

        public int DisplayName { get { return CityComponent.DisplayName; } }
        public string GetDisplayName(Gender gender) { return CityComponent.GetDisplayName(gender); }
        public bool HasShipyard { get { return CityComponent.HasShipyard; } }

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

            CityComponent = GetComponent(typeof(CityComponent)) as CityComponent;
            if (CityComponent == null)
            {
                CityComponent = Game.GameData.CityComponent.Empty;
            }
        }
    }
}
