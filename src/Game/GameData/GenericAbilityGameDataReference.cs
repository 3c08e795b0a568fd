/*
 * Lazily resolves a stored ID to a GenericAbilityGameData: Data runs AssignReference when nothing
 * is cached, m_data keeps the found record or Empty, and GetGameDataObject returns Data.
 */
using System;
using Onyx;

namespace Game.GameData
{
    /// <summary>
    /// Reference to a GenericAbilityGameData record by ID; a missing record resolves to GenericAbilityGameData.Empty.
    /// </summary>
    [Serializable]
    public class GenericAbilityGameDataReference : GameDataReference
    {
        private static Guid[] s_dataTypeIDs = { new Guid(GenericAbilityGameData.DataTypeID) };

        [NonSerialized]
        private GenericAbilityGameData m_data;

        public GenericAbilityGameDataReference()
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

        public GenericAbilityGameData Data
        {
            get
            {
                // A cached Empty is also non-null, so a failed lookup is not retried on later
                // reads.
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

            m_data = ResourceManager.GetGameDataObject(ID) as GenericAbilityGameData;
            if (m_data == null)
            {
                m_data = GenericAbilityGameData.Empty;

                // Outside play mode the stored ID is kept even though it resolved to Empty, and
                // during play it is cleared.
                if (UnityEngine.Application.isPlaying)
                {
                    ID = Guid.Empty;
                }
            }
        }
    }
}
