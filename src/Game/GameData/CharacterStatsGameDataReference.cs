using System;
using Onyx;

namespace Game.GameData
{
    /// <summary>
    /// Reference to a CharacterStatsGameData record by ID; a missing record resolves to CharacterStatsGameData.Empty.
    /// </summary>
    [Serializable]
    public class CharacterStatsGameDataReference : GameDataReference
    {
        private static Guid[] s_dataTypeIDs = { new Guid(CharacterStatsGameData.DataTypeID) };

        [NonSerialized]
        private CharacterStatsGameData m_data;

        public CharacterStatsGameDataReference()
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

        public CharacterStatsGameData Data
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

        /// <summary>
        /// On a miss Empty is used; clearing the ID only in play keeps editor links intact.
        /// </summary>
        public override void AssignReference()
        {
            base.AssignReference();

            m_data = ResourceManager.GetGameDataObject(ID) as CharacterStatsGameData;
            if (m_data == null)
            {
                m_data = CharacterStatsGameData.Empty;

                if (UnityEngine.Application.isPlaying)
                {
                    ID = Guid.Empty;
                }
            }
        }
    }
}
