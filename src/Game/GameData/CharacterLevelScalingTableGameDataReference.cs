/*
 * Holds a GUID reference to a level scaling table and resolves it lazily through ResourceManager
 * on the first read of Data or of the component. If the lookup fails, the shared Empty object is
 * cached so readers never get null, and while the game is playing the stored ID is also cleared.
 * ExpectedCharacterLevelAdjustments goes through the component accessor, so reading it can also
 * trigger resolution.
 */
using System;
using System.Xml.Serialization;
using UnityEngine;

namespace Game.GameData
{
    /// <summary>Reference <see cref="CharacterLevelScalingTableGameData">CharacterLevelScalingTable</see>. File Path = Characters/LevelScalingTables/character_level_scaling_table.asset </summary>
    [Serializable]
    public class CharacterLevelScalingTableGameDataReference : Onyx.GameDataReference
    {
        /// <summary>
        /// The one data type GUID this reference accepts; GetDataTypes hands out this same static
        /// array.
        /// </summary>
        private static readonly Guid[] s_dataTypeIDs = new[]
        {
            new Guid("7c8f7cab-4b3f-41d8-a397-3988fe42adce")
        };

        /// <summary>
        /// Not serialized, so only the ID is persisted and a loaded reference resolves again on
        /// first access.
        /// </summary>
        [System.NonSerialized]
        private CharacterLevelScalingTableGameData m_data;

        public CharacterLevelScalingTableGameDataReference()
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

        public CharacterLevelScalingTableGameData Data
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
            // The as cast gives null both when nothing is found and when the object has another
            // type.
            m_data = ResourceManager.GetGameDataObject(ID) as CharacterLevelScalingTableGameData;

            if(m_data == null)
            {
                m_data = CharacterLevelScalingTableGameData.Empty;

                if(Application.isPlaying)
                {
                    ID = Guid.Empty;
                }
            }
        }

        public CharacterLevelScalingTableComponent CharacterLevelScalingTableComponent
        {
            get
            {
                if(m_data != null)
                {
                    return m_data.CharacterLevelScalingTableComponent;
                }

                AssignReference();
                return m_data.CharacterLevelScalingTableComponent;
            }
        }

	    public LevelScalingRule[] ExpectedCharacterLevelAdjustments
        {
			get { return CharacterLevelScalingTableComponent.ExpectedCharacterLevelAdjustments; }
        }
	}
}
