/*
 * Lazily resolves a stored ID to a CompanionGameData: Data calls AssignReference on first read and
 * caches the result, and GetGameDataObject goes through Data.
 */
using System;
using Onyx;

namespace Game.GameData
{
    /// <summary>
    /// Reference to a CompanionGameData record by ID; a missing record resolves to CompanionGameData.Empty.
    /// </summary>
    [Serializable]
    public class CompanionGameDataReference : GameDataReference
    {
        private static Guid[] s_dataTypeIDs = { new Guid(CompanionGameData.DataTypeID) };

        /// <summary>
        /// Not serialized, so a deserialized reference resolves again on its next Data read.
        /// </summary>
        [NonSerialized]
        private CompanionGameData m_data;

        public CompanionGameDataReference()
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

        public CompanionGameData Data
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

            // A missing record or one of another type makes the cast null, and both fall back to
            // Empty.
            m_data = ResourceManager.GetGameDataObject(ID) as CompanionGameData;
            if (m_data == null)
            {
                m_data = CompanionGameData.Empty;

                // Only while the game is playing is ID also cleared to Guid.Empty.
                if (UnityEngine.Application.isPlaying)
                {
                    ID = Guid.Empty;
                }
            }
        }
    }
}
