/*
 * Serializable reference that resolves its Guid to an InventoryItemAudioEventListGameData when
 * first read. It falls back to InventoryItemAudioEventListGameData.Empty if ResourceManager has no
 * object of that type. It exposes two components of that one object: the per-item audio event list
 * and the audio event list that carries the sound bank name. Both component getters, and the two
 * properties built on them, share the lazy lookup.
 */
using System;
using Onyx;
using Game;

namespace Game.GameData
{
    [Serializable]
    public class InventoryItemAudioEventListGameDataReference : GameDataReference
    {
        /// <summary>
        /// Filled by AssignReference; both component getters read from this one cached object.
        /// </summary>
        private InventoryItemAudioEventListGameData m_data;

        public InventoryItemAudioEventListGameDataReference()
        {
        }

        public override Guid[] GetDataTypes()
        {
            return s_dataTypeIDs;
        }

        protected override GameDataObject GetGameDataObject()
        {
            return this.Data;
        }

        public InventoryItemAudioEventListGameData Data
        {
            get
            {
                if( m_data != null )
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
        
            m_data = ResourceManager.GetGameDataObject( ID ) as InventoryItemAudioEventListGameData;

            // Missing or wrong-typed objects get the Empty fallback; ID is cleared only while
            // playing.
            if( m_data == null )
            {
                m_data = InventoryItemAudioEventListGameData.Empty;

                if( UnityEngine.Application.isPlaying )
                {
                    ID = Guid.Empty;
                }
            } 
        }

        public InventoryItemAudioEventListComponent InventoryItemAudioEventListComponent
        {
            get
            {
                if( m_data != null )
                {
                    return m_data.InventoryItemAudioEventListComponent;
                }

                AssignReference();

                return m_data.InventoryItemAudioEventListComponent;
            }
        }

        public AudioEventListComponent AudioEventListComponent
        {
            get
            {
                if( m_data != null )
                {
                    return m_data.AudioEventListComponent;
                }

                AssignReference();

                return m_data.AudioEventListComponent;
            }
        }

        /// <summary>
        /// Both properties read through the component getters above, so either can trigger the
        /// first lookup.
        /// </summary>
        public InventoryAudioItem[] ItemAudioEventList { get { return InventoryItemAudioEventListComponent.ItemAudioEventList; }}

        public string SoundBank { get { return AudioEventListComponent.SoundBank; }}

        private static Guid[] s_dataTypeIDs = new Guid[]
        {
            new Guid("1fd85c65-abcc-471d-bf79-0c3fe1bc688f"),
        };
    }
}
