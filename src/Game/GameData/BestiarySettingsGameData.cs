using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using OEIFormats.FlowCharts;
using Onyx;
using UnityEngine;

namespace Game.GameData
{
    /// <summary>
    /// The bestiary settings record; read through Instance.
    /// </summary>
    public class BestiarySettingsGameData : GameDataObject
    {
        public BestiarySettingsGameData()
            : base()
        {
        }

        private static BestiarySettingsGameData s_empty;
        public static BestiarySettingsGameData Empty
        {
            get
            {
                if (s_empty == null)
                {
                    s_empty = new BestiarySettingsGameData();
                    s_empty.InitEmptyGameDataObject();
                }
                return s_empty;
            }
        }

        private static BestiarySettingsGameData s_instance;
        /// <summary>
        /// The first loaded record of this type; stays null (and is looked up again) until data is loaded.
        /// </summary>
        public static BestiarySettingsGameData Instance
        {
            get
            {
                if (s_instance == null)
                {
                    s_instance = ResourceManager.GetFirstGameDataObject<BestiarySettingsGameData>();
                }
                return s_instance;
            }
        }

        public BestiarySettingsComponent BestiarySettingsComponent { get; private set; }

        public int LevelScalingThresholdModifier { get { return BestiarySettingsComponent.LevelScalingThresholdModifier; } }

        /// <summary>
        /// A missing component is swapped for the shared empty one, so the accessors never see null.
        /// </summary>
        public override void AssignComponentLinks()
        {
            base.AssignComponentLinks();

            BestiarySettingsComponent = GetComponent(typeof(BestiarySettingsComponent)) as BestiarySettingsComponent;
            if (BestiarySettingsComponent == null)
            {
                BestiarySettingsComponent = Game.GameData.BestiarySettingsComponent.Empty;
            }
        }
    }
}
