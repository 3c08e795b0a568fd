/*
 * Turns a stored record ID into its CityMapZoneGameData, looking it up once through
 * ResourceManager and keeping the result; the base type reaches it through GetGameDataObject,
 * which reads Data.
 */
using System;
using Onyx;

namespace Game.GameData
{
    /// <summary>
    /// Reference to a CityMapZoneGameData record by ID; a missing record resolves to CityMapZoneGameData.Empty.
    /// </summary>
    [Serializable]
    public class CityMapZoneGameDataReference : GameDataReference
    {
        private static Guid[] s_dataTypeIDs = { new Guid(CityMapZoneGameData.DataTypeID) };

        [NonSerialized]
        private CityMapZoneGameData m_data;

        public CityMapZoneGameDataReference()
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

        public CityMapZoneGameData Data
        {
            get
            {
                if (m_data != null)
                {
                    return m_data;
                }

                // Reached only while the cache is null; afterwards m_data holds a record or Empty,
                // so later reads skip the lookup.
                AssignReference();
                return m_data;
            }
        }

        public override void AssignReference()
        {
            base.AssignReference();

            m_data = ResourceManager.GetGameDataObject(ID) as CityMapZoneGameData;
            if (m_data == null)
            {
                m_data = CityMapZoneGameData.Empty;

                // During play, a missing or wrongly typed record also clears the ID to Guid.Empty;
                // outside play mode the ID is kept.
                if (UnityEngine.Application.isPlaying)
                {
                    ID = Guid.Empty;
                }
            }
        }
    }
}
