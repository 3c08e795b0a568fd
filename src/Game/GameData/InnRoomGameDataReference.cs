/*
 * Serializable reference that stores an inn room's Guid and resolves it to an InnRoomGameData the
 * first time Data or InnRoomComponent is read. AssignReference asks ResourceManager for the object
 * and uses InnRoomGameData.Empty when nothing of that type comes back. The remaining members pass
 * the room component's values through. GetCost and CanSee live only on InnRoomGameData, so callers
 * go through Data for those.
 */
using System;
using Onyx;
using Game;

namespace Game.GameData
{
    [Serializable]
    public class InnRoomGameDataReference : GameDataReference
    {
        /// <summary>
        /// Once set, even to the fallback, later reads reuse it without another lookup.
        /// </summary>
        private InnRoomGameData m_data;

        public InnRoomGameDataReference()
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

        public InnRoomGameData Data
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
        
            m_data = ResourceManager.GetGameDataObject( ID ) as InnRoomGameData;

            if( m_data == null )
            {
                m_data = InnRoomGameData.Empty;

                // Only in play mode is the ID cleared; otherwise the unresolved ID is kept.
                if( UnityEngine.Application.isPlaying )
                {
                    ID = Guid.Empty;
                }
            } 
        }

        public InnRoomComponent InnRoomComponent
        {
            get
            {
                if( m_data != null )
                {
                    return m_data.InnRoomComponent;
                }

                AssignReference();

                return m_data.InnRoomComponent;
            }
        }

        public AfflictionGameData RestBonus { get { return InnRoomComponent.RestBonus; }}

        public Guid RestBonusID { get { return InnRoomComponent.RestBonusID; }}

        public int DisplayName { get { return InnRoomComponent.DisplayName; }}
        public string GetDisplayName()
        {
            return InnRoomComponent.GetDisplayName();
        }
        
        public string GetDisplayName( Gender gender )
        {
            return InnRoomComponent.GetDisplayName( gender );
        }
        
        
        
        public int Cost { get { return InnRoomComponent.Cost; }}

        public string DisplayImage { get { return InnRoomComponent.DisplayImage; }}

        /// <summary>
        /// Raw condition expression; InnRoomGameData.CanSee is what evaluates it.
        /// </summary>
        public OEIFormats.FlowCharts.ConditionalExpression VisibilityRequirements { get { return InnRoomComponent.VisibilityRequirements; }}

        /// <summary>
        /// Same ID as InnRoomGameData.DataTypeID.
        /// </summary>
        private static Guid[] s_dataTypeIDs = new Guid[]
        {
            new Guid("e5ad4419-b414-456d-9e2a-0d11cb624637"),
        };
    }
}
