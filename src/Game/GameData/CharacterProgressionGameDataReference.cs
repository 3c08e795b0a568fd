/*
 * Holds a GUID reference to the global character progression data and resolves it lazily through
 * ResourceManager when Data or the component accessor is first read. A failed lookup caches
 * CharacterProgressionGameData.Empty, so later reads do not retry, and during play it also resets
 * the ID to Guid.Empty. Every list and count property reaches the data through the component
 * accessor, so any of them can trigger resolution. The level lookup methods live on the data
 * object and are reached through Data.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

using UnityEngine;

namespace Game.GameData
{
    /// <summary>Reference <see cref="CharacterProgressionGameData">Character Progression</see>. File Path = Globals/ProgressionGameData/CharacterProgression/Character_Progression_Game_Data.asset </summary>
    [Serializable]
    public class CharacterProgressionGameDataReference : Onyx.GameDataReference
    {
        /// <summary>
        /// Same GUID as CharacterProgressionGameData.DataTypeID, the only type this reference
        /// accepts.
        /// </summary>
        private static readonly Guid[] s_dataTypeIDs = new[]
        {
            new Guid("4048a2b8-88d2-44ce-be76-09f36caaac0a")
        };

        /// <summary>
        /// Not serialized; after loading it starts null, and the first access resolves it from the
        /// ID.
        /// </summary>
        [System.NonSerialized]
        private CharacterProgressionGameData m_data;

        public CharacterProgressionGameDataReference()
        {

        }

        public override Guid[] GetDataTypes()
        {
            return s_dataTypeIDs;
        }

        protected override Onyx.GameDataObject GetGameDataObject()
        {
            return Data;
        }

        public CharacterProgressionGameData Data
        {
            get
            {
                if(m_data != null)
                {
                    return m_data;
                }

                AssignReference();
                return m_data;
            }
        }

        public override void AssignReference()
        {
            base.AssignReference();
            // A missing ID and an object of another type both cast to null here and take the
            // fallback below.
            m_data = ResourceManager.GetGameDataObject(ID) as CharacterProgressionGameData;

            if(m_data == null)
            {
                m_data = CharacterProgressionGameData.Empty;

                // The ID is only cleared while playing, so outside play mode the stored ID stays
                // unchanged.
                if(Application.isPlaying)
                {
                    ID = Guid.Empty;
                }
            }
        }

        /// <summary>
        /// Returns the component of whatever object is cached, which is the Empty object's
        /// component when resolution failed.
        /// </summary>
        public CharacterProgressionDataComponent CharacterProgressionDataComponent
        {
            get
            {
                if(m_data != null)
                {
                    return m_data.CharacterProgressionDataComponent;
                }

                AssignReference();
                return m_data.CharacterProgressionDataComponent;
            }
        }

	    public int MaxClasses
        {
			get { return CharacterProgressionDataComponent.MaxClasses; }
        }

	    public List<int> SuperChargeCountByCharacterLevel
        {
			get { return CharacterProgressionDataComponent.SuperChargeCountByCharacterLevel; }
        }

	    public List<int> WeaponProficiencyPointsByCharacterLevel
        {
			get { return CharacterProgressionDataComponent.WeaponProficiencyPointsByCharacterLevel; }
        }

	    public List<int> BaseMaxPowerPoolByPowerLevel
        {
			get { return CharacterProgressionDataComponent.BaseMaxPowerPoolByPowerLevel; }
        }

	    public HybridClassTitleData[] HybridClassTitles
        {
			get { return CharacterProgressionDataComponent.HybridClassTitles; }
        }

	    public List<RaceGameData> CharacterCreationValidRaces
        {
			get { return CharacterProgressionDataComponent.CharacterCreationValidRaces; }
        }

	    public List<CultureGameData> CharacterCreationValidCultures
        {
			get { return CharacterProgressionDataComponent.CharacterCreationValidCultures; }
        }

	    public List<GenderGameData> CharacterCreationValidGenders
        {
			get { return CharacterProgressionDataComponent.CharacterCreationValidGenders; }
        }

	    public List<int> SingleClassPowerLevelByCharacterLevel
        {
			get { return CharacterProgressionDataComponent.SingleClassPowerLevelByCharacterLevel; }
        }

	    public List<int> MultiClassPowerLevelByCharacterLevel
        {
			get { return CharacterProgressionDataComponent.MultiClassPowerLevelByCharacterLevel; }
        }
	}
}
