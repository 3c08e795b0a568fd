/*
 * Holds a ClassProgressionTableGameData record by ID and resolves it lazily: AssignReference does
 * the lookup, Data caches it, and the base class reaches it through GetGameDataObject.
 */
using System;
using Onyx;

namespace Game.GameData
{
    /// <summary>
    /// Reference to a ClassProgressionTableGameData record by ID; a missing record resolves to ClassProgressionTableGameData.Empty.
    /// </summary>
    [Serializable]
    public class ClassProgressionTableGameDataReference : GameDataReference
    {
        private static Guid[] s_dataTypeIDs = { new Guid(ClassProgressionTableGameData.DataTypeID) };

        [NonSerialized]
        private ClassProgressionTableGameData m_data;

        public ClassProgressionTableGameDataReference()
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

        public ClassProgressionTableGameData Data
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

            // The as cast yields null both when no record has this ID and when the record is of
            // another type; both cases fall back to Empty.
            m_data = ResourceManager.GetGameDataObject(ID) as ClassProgressionTableGameData;
            if (m_data == null)
            {
                m_data = ClassProgressionTableGameData.Empty;

                // The ID is cleared only in play mode; the cache already holds Empty by then, so
                // Data does not look it up again.
                if (UnityEngine.Application.isPlaying)
                {
                    ID = Guid.Empty;
                }
            }
        }
    }
}
