/*
 * Serializable reference that resolves its Guid to a HazardAttackGameData on first use, through
 * AssignReference and ResourceManager. HazardAttackGameData.Empty is the fallback when no object
 * of that type is found. It exposes two components of the resolved object, AttackBaseComponent and
 * HazardAttackComponent, each triggering the same lazy lookup.
 */
using System;
using Onyx;
using Game;

namespace Game.GameData
{
    [Serializable]
    public class HazardAttackGameDataReference : GameDataReference
    {
        private HazardAttackGameData m_data;

        public HazardAttackGameDataReference()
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

        public HazardAttackGameData Data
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
        
            m_data = ResourceManager.GetGameDataObject( ID ) as HazardAttackGameData;

            // A missing object, or one the `as` cast rejects, is replaced by the Empty fallback;
            // only in play mode is ID also cleared.
            if( m_data == null )
            {
                m_data = HazardAttackGameData.Empty;

                if( UnityEngine.Application.isPlaying )
                {
                    ID = Guid.Empty;
                }
            } 
        }

        public AttackBaseComponent AttackBaseComponent
        {
            get
            {
                if( m_data != null )
                {
                    return m_data.AttackBaseComponent;
                }

                AssignReference();

                return m_data.AttackBaseComponent;
            }
        }

        public HazardAttackComponent HazardAttackComponent
        {
            get
            {
                if( m_data != null )
                {
                    return m_data.HazardAttackComponent;
                }

                AssignReference();

                return m_data.HazardAttackComponent;
            }
        }

        /// <summary>
        /// Reads through HazardAttackComponent, so it also resolves the reference on first use.
        /// </summary>
        public string TrapPrefab { get { return HazardAttackComponent.TrapPrefab; }}

        /// <summary>
        /// GetDataTypes lists two type IDs.
        /// </summary>
        private static Guid[] s_dataTypeIDs = new Guid[]
        {
            new Guid("84332dc5-cf4d-4e44-8641-4837c5795043"),
            new Guid("464913a1-dea9-4cd1-b431-044d9c53e772"),
        };
    }
}
