/*
 * Serializable reference that resolves its Guid to a HeartOfFuryAbilityGameData on first use
 * through AssignReference. It falls back to HeartOfFuryAbilityGameData.Empty when ResourceManager
 * has no object of that type. It exposes three components of the resolved ability, generic
 * ability, Heart of Fury and progression unlock, and each getter shares that lazy resolution.
 */
using System;
using Onyx;
using Game;

namespace Game.GameData
{
    [Serializable]
    public class HeartOfFuryAbilityGameDataReference : GameDataReference
    {
        /// <summary>
        /// Holds the resolved ability or the Empty fallback; while set, the getters skip the
        /// lookup.
        /// </summary>
        private HeartOfFuryAbilityGameData m_data;

        public HeartOfFuryAbilityGameDataReference()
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

        public HeartOfFuryAbilityGameData Data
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
        
            m_data = ResourceManager.GetGameDataObject( ID ) as HeartOfFuryAbilityGameData;

            if( m_data == null )
            {
                m_data = HeartOfFuryAbilityGameData.Empty;

                // ID is cleared only in play mode; outside it the unresolved ID stays.
                if( UnityEngine.Application.isPlaying )
                {
                    ID = Guid.Empty;
                }
            } 
        }

        public GenericAbilityComponent GenericAbilityComponent
        {
            get
            {
                if( m_data != null )
                {
                    return m_data.GenericAbilityComponent;
                }

                AssignReference();

                return m_data.GenericAbilityComponent;
            }
        }

        public HeartOfFuryAbilityComponent HeartOfFuryAbilityComponent
        {
            get
            {
                if( m_data != null )
                {
                    return m_data.HeartOfFuryAbilityComponent;
                }

                AssignReference();

                return m_data.HeartOfFuryAbilityComponent;
            }
        }

        public ProgressionUnlockableComponent ProgressionUnlockableComponent
        {
            get
            {
                if( m_data != null )
                {
                    return m_data.ProgressionUnlockableComponent;
                }

                AssignReference();

                return m_data.ProgressionUnlockableComponent;
            }
        }

        /// <summary>
        /// Raw component value; HeartOfFuryAbilityGameData.GetHeartOfFuryAOERadius is where the
        /// owner's adjustment is applied.
        /// </summary>
        public float FuryAoeRadius { get { return HeartOfFuryAbilityComponent.FuryAoeRadius; }}

        /// <summary>
        /// Matches HeartOfFuryAbilityGameData.DataTypeID.
        /// </summary>
        private static Guid[] s_dataTypeIDs = new Guid[]
        {
            new Guid("59c2612a-f354-488d-b619-d86aa4011934"),
        };
    }
}
