/*
 * Resolves a stored ID to a CharacterClassGameData record on first use and caches it. Data,
 * GetGameDataObject and AssignReference all feed one cached field, and a failed lookup leaves the
 * shared Empty record there, so Data never returns null.
 */
using System;
using Onyx;

namespace Game.GameData
{
    /// <summary>
    /// Reference to a CharacterClassGameData record by ID; a missing record resolves to CharacterClassGameData.Empty.
    /// </summary>
    [Serializable]
    public class CharacterClassGameDataReference : GameDataReference
    {
        /// <summary>
        /// One static array serves every instance; GetDataTypes hands out this same array, not a
        /// copy.
        /// </summary>
        private static Guid[] s_dataTypeIDs = { new Guid(CharacterClassGameData.DataTypeID) };

        /// <summary>
        /// Not serialized, so a freshly loaded reference starts null and resolves on its first Data
        /// read.
        /// </summary>
        [NonSerialized]
        private CharacterClassGameData m_data;

        public CharacterClassGameDataReference()
        {
        }

        public override Guid[] GetDataTypes()
        {
            return s_dataTypeIDs;
        }

        protected override GameDataObject GetGameDataObject()
        {
            return Data;
        }

        public CharacterClassGameData Data
        {
            get
            {
                if (m_data != null)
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

            m_data = ResourceManager.GetGameDataObject(ID) as CharacterClassGameData;
            if (m_data == null)
            {
                m_data = CharacterClassGameData.Empty;

                if (UnityEngine.Application.isPlaying)
                {
                    ID = Guid.Empty;
                }
            }
        }
    }
}
