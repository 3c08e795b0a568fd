/*
 * Resolves a stored record ID to an AttributeGameData on first read of Data and caches it. When no
 * such record exists, the shared empty record is used instead, so callers never get null.
 * GlossaryEntry reads through this resolved record.
 */
using System;
using Onyx;

namespace Game.GameData
{
    /// <summary>
    /// Reference to a AttributeGameData record by ID; a missing record resolves to AttributeGameData.Empty.
    /// </summary>
    [Serializable]
    public class AttributeGameDataReference : GameDataReference
    {
        private static Guid[] s_dataTypeIDs = { new Guid(AttributeGameData.DataTypeID) };

        /// <summary>
        /// Not serialized, so only the ID is saved and the record is looked up again after loading.
        /// </summary>
        [NonSerialized]
        private AttributeGameData m_data;

        public AttributeGameDataReference()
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

        public AttributeGameData Data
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
        /// Reads through Data, so this can trigger the lookup; with no record found it gives the
        /// empty record's glossary entry.
        /// </summary>
        public GlossaryEntryGameData GlossaryEntry { get { return Data.GlossaryEntry; } }

        public override void AssignReference()
        {
            base.AssignReference();

            m_data = ResourceManager.GetGameDataObject(ID) as AttributeGameData;
            if (m_data == null)
            {
                m_data = AttributeGameData.Empty;

                // During play an unresolved ID is cleared to Guid.Empty; outside play it is kept.
                if (UnityEngine.Application.isPlaying)
                {
                    ID = Guid.Empty;
                }
            }
        }
    }
}
