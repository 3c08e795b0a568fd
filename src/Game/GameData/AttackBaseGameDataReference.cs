/*
 * Resolves a stored record ID to an AttackBaseGameData on first read of Data and caches it. When
 * no such record exists, the shared empty record is used instead, so callers never get null.
 */
using System;
using Onyx;

namespace Game.GameData
{
    /// <summary>
    /// Reference to a AttackBaseGameData record by ID; a missing record resolves to AttackBaseGameData.Empty.
    /// </summary>
    [Serializable]
    public class AttackBaseGameDataReference : GameDataReference
    {
        private static Guid[] s_dataTypeIDs = { new Guid(AttackBaseGameData.DataTypeID) };

        /// <summary>
        /// Not serialized, so after loading only the ID remains and the first read of Data looks
        /// the record up again.
        /// </summary>
        [NonSerialized]
        private AttackBaseGameData m_data;

        public AttackBaseGameDataReference()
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

        public AttackBaseGameData Data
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

            m_data = ResourceManager.GetGameDataObject(ID) as AttackBaseGameData;
            // During play an unresolved ID is cleared to Guid.Empty, so the reference then names
            // no record; outside play the ID is kept.
            if (m_data == null)
            {
                m_data = AttackBaseGameData.Empty;

                if (UnityEngine.Application.isPlaying)
                {
                    ID = Guid.Empty;
                }
            }
        }
    }
}
