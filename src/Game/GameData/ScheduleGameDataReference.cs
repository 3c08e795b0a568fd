/*
 * Looks up a schedule data object by this reference's ID and exposes its schedule component and
 * time slices. Data and ScheduleComponent both resolve on first read through AssignReference and
 * cache the result in m_data, so later reads skip the lookup. If the lookup finds nothing of the
 * right type, the reference falls back to the shared ScheduleGameData.Empty, and in play mode it
 * also clears ID.
 */
using System;
using UnityEngine;

namespace Game.GameData
{
    [Serializable]
    public class ScheduleGameDataReference : Onyx.GameDataReference
    {
        #region Data Members

        ScheduleGameData m_data;
        /// <summary>
        /// One static array shared by every instance and returned as-is by GetDataTypes.
        /// </summary>
        static Guid[] s_dataTypeIDs = new [] { new Guid("d2ecd5f8-861c-4bf4-8a18-b48d86948459") };

        #endregion

        #region External Functions

        public override Guid[] GetDataTypes() => s_dataTypeIDs;

        protected override Onyx.GameDataObject GetGameDataObject()
        {
            return Data;
        }

        public ScheduleGameData Data
        {
            get
            {
                if (m_data != null)
                    return m_data;

                AssignReference();

                return m_data;
            }
        }

        public override void AssignReference()
        {
            base.AssignReference();

            // The "as" cast yields null both when no object exists for ID and when the object is
            // some other type, so both cases take the Empty fallback.
            m_data = ResourceManager.GetGameDataObject(ID) as ScheduleGameData;
            if (m_data == null)
            {
                m_data = ScheduleGameData.Empty;

                // Not assigning the guid to be ID, since it can be changed in the editor
                // and if they press play, we don't want to change it on them and confuse them.
                if (Application.isPlaying)
                {
                    // Because m_data now holds Empty, later Data reads return the cached fallback
                    // and do not look up the cleared ID.
                    ID = Guid.Empty;
                }
            }
        }

        public ScheduleComponent ScheduleComponent
        {
            get
            {
                if (m_data != null)
                    return m_data.ScheduleComponent;
                else
                    AssignReference();

                return m_data.ScheduleComponent;
            }
        }

        public TimeSliceStructure[] TimeSlices
        {
            get
            {
                // Goes through ScheduleComponent, so reading TimeSlices also triggers resolution
                // on first use.
                return ScheduleComponent.TimeSlices;
            }
        }

        #endregion
    }
}
