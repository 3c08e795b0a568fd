/*
 * Lazily resolves a stored ID to an EquippableGameData: the Data getter runs AssignReference when
 * nothing is cached, and GetGameDataObject and AppearancePiece both read through Data, so they
 * trigger the same lookup.
 */
using System;
using Onyx;

namespace Game.GameData
{
    /// <summary>
    /// Reference to a EquippableGameData record by ID; a missing record resolves to EquippableGameData.Empty.
    /// </summary>
    [Serializable]
    public class EquippableGameDataReference : GameDataReference
    {
        /// <summary>
        /// One static array is shared by all instances, and GetDataTypes hands out this same array
        /// rather than a copy.
        /// </summary>
        private static Guid[] s_dataTypeIDs = { new Guid(EquippableGameData.DataTypeID) };

        [NonSerialized]
        private EquippableGameData m_data;

        public EquippableGameDataReference()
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

        public EquippableGameData Data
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
        /// Reading this resolves the reference first when it is not yet cached.
        /// </summary>
        public AppearancePiece AppearancePiece { get { return Data.AppearancePiece; } }

        public override void AssignReference()
        {
            base.AssignReference();

            m_data = ResourceManager.GetGameDataObject(ID) as EquippableGameData;
            if (m_data == null)
            {
                // The cache now holds Empty, so later Data reads skip the lookup.
                m_data = EquippableGameData.Empty;

                if (UnityEngine.Application.isPlaying)
                {
                    ID = Guid.Empty;
                }
            }
        }
    }
}
