using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using OEIFormats.FlowCharts;
using Onyx;
using UnityEngine;

namespace Game.GameData
{
    /// <summary>
    /// The character creation settings record; read through Instance.
    /// </summary>
    public class CharacterCreationSettingsGameData : GameDataObject
    {
        public CharacterCreationSettingsGameData()
            : base()
        {
        }

        private static CharacterCreationSettingsGameData s_empty;
        public static CharacterCreationSettingsGameData Empty
        {
            get
            {
                if (s_empty == null)
                {
                    s_empty = new CharacterCreationSettingsGameData();
                    s_empty.InitEmptyGameDataObject();
                }
                return s_empty;
            }
        }

        private static CharacterCreationSettingsGameData s_instance;
        /// <summary>
        /// The first loaded record of this type; stays null (and is looked up again) until data is loaded.
        /// </summary>
        public static CharacterCreationSettingsGameData Instance
        {
            get
            {
                if (s_instance == null)
                {
                    s_instance = ResourceManager.GetFirstGameDataObject<CharacterCreationSettingsGameData>();
                }
                return s_instance;
            }
        }

        public CharacterCreationSettingsComponent CharacterCreationSettingsComponent { get; private set; }

        public CharacterCreationAppearanceStructure[] MaleAppearances { get { return CharacterCreationSettingsComponent.MaleAppearances; } }
        public CharacterCreationAppearanceStructure[] FemaleAppearances { get { return CharacterCreationSettingsComponent.FemaleAppearances; } }

        /// <summary>
        /// A missing component is swapped for the shared empty one, so the accessors never see null.
        /// </summary>
        public override void AssignComponentLinks()
        {
            base.AssignComponentLinks();

            CharacterCreationSettingsComponent = GetComponent(typeof(CharacterCreationSettingsComponent)) as CharacterCreationSettingsComponent;
            if (CharacterCreationSettingsComponent == null)
            {
                CharacterCreationSettingsComponent = Game.GameData.CharacterCreationSettingsComponent.Empty;
            }
        }
    }
}
