/*
 * Serializable reference resolving its Guid to an IntervalRateGameData on first use.
 * IntervalRateGameData.Empty is the fallback when ResourceManager returns no object of that type.
 * Interval and OnlyWhileMoving read through IntervalRateComponent, which shares the lazy
 * resolution.
 */
using System;
using Onyx;
using Game;

namespace Game.GameData
{
    [Serializable]
    public class IntervalRateGameDataReference : GameDataReference
    {
        private IntervalRateGameData m_data;

        public IntervalRateGameDataReference()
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

        public IntervalRateGameData Data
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
        
            // The `as` cast sends an object of another type down the same fallback path as a
            // missing one.
            m_data = ResourceManager.GetGameDataObject( ID ) as IntervalRateGameData;

            if( m_data == null )
            {
                m_data = IntervalRateGameData.Empty;

                // ID is cleared in play mode only; in the editor the unresolved ID is kept.
                if( UnityEngine.Application.isPlaying )
                {
                    ID = Guid.Empty;
                }
            } 
        }

        public IntervalRateComponent IntervalRateComponent
        {
            get
            {
                if( m_data != null )
                {
                    return m_data.IntervalRateComponent;
                }

                AssignReference();

                return m_data.IntervalRateComponent;
            }
        }

        /// <summary>
        /// Both values come from the resolved component, or from whatever component the Empty
        /// fallback carries when the ID did not resolve.
        /// </summary>
        public float Interval { get { return IntervalRateComponent.Interval; }}

        public bool OnlyWhileMoving { get { return IntervalRateComponent.OnlyWhileMoving; }}

        private static Guid[] s_dataTypeIDs = new Guid[]
        {
            new Guid("79f960e0-c5b7-4ede-a67d-c857f2f22512"),
        };
    }
}
