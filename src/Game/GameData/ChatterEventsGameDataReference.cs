/*
 * Holds a GUID reference to the chatter events data and resolves it lazily through ResourceManager
 * on the first read of Data or of either component accessor. If nothing of the right type is
 * found, ChatterEventsGameData.Empty is cached, and during play the ID is cleared too.
 * ChatterEvents and CooldownSets go through their component accessors, so reading them can trigger
 * resolution.
 */
using System;
using System.Xml.Serialization;

using UnityEngine;

namespace Game.GameData
{
    /// <summary>Reference <see cref="ChatterEventsGameData">Chatter Events</see>. File Path = Sounds/Chatter/Chatter_Events.asset </summary>
    [Serializable]
    public class ChatterEventsGameDataReference : Onyx.GameDataReference
    {
        /// <summary>
        /// Same GUID as ChatterEventsGameData.DataTypeID.
        /// </summary>
        private static readonly Guid[] s_dataTypeIDs = new[]
        {
            new Guid("f47ab116-79f1-4a7a-9d9e-fe631ef31364")
        };

        /// <summary>
        /// Not serialized, so only the ID survives saving and the object is resolved again after
        /// load.
        /// </summary>
        [System.NonSerialized]
        private ChatterEventsGameData m_data;

        public ChatterEventsGameDataReference()
        {

        }

        public override Guid[] GetDataTypes()
        {
            return s_dataTypeIDs;
        }

        protected override Onyx.GameDataObject GetGameDataObject()
        {
            return Data;
        }

        public ChatterEventsGameData Data
        {
            get
            {
                if(m_data != null)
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
            m_data = ResourceManager.GetGameDataObject(ID) as ChatterEventsGameData;

            if(m_data == null)
            {
                m_data = ChatterEventsGameData.Empty;

                if(Application.isPlaying)
                {
                    ID = Guid.Empty;
                }
            }
        }

        public ChatterEventComponent ChatterEventComponent
        {
            get
            {
                if(m_data != null)
                {
                    return m_data.ChatterEventComponent;
                }

                AssignReference();
                return m_data.ChatterEventComponent;
            }
        }

        public ChatterCooldownSetsComponent ChatterCooldownSetsComponent
        {
            get
            {
                if(m_data != null)
                {
                    return m_data.ChatterCooldownSetsComponent;
                }

                AssignReference();
                return m_data.ChatterCooldownSetsComponent;
            }
        }

	    public ChatterEvent[] ChatterEvents
        {
			get { return ChatterEventComponent.ChatterEvents; }
        }

	    public ChatterCooldownSet[] CooldownSets
        {
			get { return ChatterCooldownSetsComponent.CooldownSets; }
        }
	}
}
