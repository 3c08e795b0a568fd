/*
 * Resolves a serialized Guid into a MoverGameData object through ResourceManager and exposes that
 * object's MoverComponent values as read-only properties. Data and MoverComponent look the object
 * up on first use by calling AssignReference, which caches the result in m_data. A failed lookup
 * caches MoverGameData.Empty instead and, during play, also resets ID to Guid.Empty, so the
 * forwarding properties read from a fallback object and the lookup is not repeated.
 * GetGameDataObject hands the same resolved object to the base class.
 */
using UnityEngine;
using System;
using Onyx;

namespace Game.GameData
{
    [Serializable]
    public class MoverGameDataReference : GameDataReference
    {
        /// <summary>
        /// One-element array shared by all instances; GetDataTypes returns this same array object
        /// on every call, so a caller that writes into it changes it for every reference.
        /// </summary>
        private static Guid[] s_dataTypeIDs  = new Guid[] { new Guid("8528BF07-71C4-4F0d-AAA5-421AA2EF63E3") };

		public override Guid[] GetDataTypes() { return s_dataTypeIDs; }

        /// <summary>
        /// Null until AssignReference runs; afterwards it holds either the looked-up object or
        /// MoverGameData.Empty.
        /// </summary>
        MoverGameData m_data = null;

        protected override GameDataObject GetGameDataObject()
        {
            return Data;
        }

        public MoverGameData Data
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
			// The base call runs first, then the lookup uses ID; the as-cast yields null both when
			// nothing is found and when the found object is not a MoverGameData.
			base.AssignReference();

			m_data = ResourceManager.GetGameDataObject(ID) as MoverGameData;
			if (m_data == null)
			{
				m_data = MoverGameData.Empty;
				// Outside play mode ID is kept, so a miss in the editor leaves the serialized
				// reference as it was.
				if (Application.isPlaying)
				{
					ID = Guid.Empty;
				}
			}
		}

    	public MoverComponent MoverComponent
    	{
    		get 
    		{
				if (m_data != null)
					return m_data.MoverComponent;

				AssignReference();

				return m_data.MoverComponent; 
    		}
    	}

        public float Radius
        {
            get { return MoverComponent.Radius; }
        }

        public float Acceleration
        {
            get { return MoverComponent.Acceleration; }
        }

        public float AnimationRunSpeed
        {
            get { return MoverComponent.AnimationRunSpeed; }
        }

        public float AnimationWalkSpeed
        {
            get { return MoverComponent.AnimationWalkSpeed; }
        }

        public float RunSpeed
        {
            get { return MoverComponent.RunSpeed; }
        }

        public float WalkSpeed
        {
            get { return MoverComponent.WalkSpeed; }
        }

        public bool ClipThroughObstacles
        {
            get { return MoverComponent.ClipThroughObstacles; }
        }

        public bool CanFly
        {
            get { return MoverComponent.CanFly; }
        }

        public JumpType CanJump
        {
        	get { return MoverComponent.CanJump; }
        }

        // Overrides for default rotation rates
        public bool OverrideDefaultRotationRates
        {
            get { return MoverComponent.OverrideDefaultRotationRates; }
        }

        public float StationaryInCombatRotationRate
        {
            get { return MoverComponent.StationaryInCombatRotationRate; }
        }

        public float StationaryOutOfCombatRotationRate
        {
            get { return MoverComponent.StationaryOutOfCombatRotationRate; }
        }

        public float MovingRotationRate
        {
            get { return MoverComponent.MovingRotationRate; }
        }

        public float MovingSubtleRotationRate
        {
            get { return MoverComponent.MovingSubtleRotationRate; }
        }

        public float MovingSubtleRotationThreshold
        {
            get { return MoverComponent.MovingSubtleRotationThreshold; }
        }

        public bool SlogForceWalk
        {
            get { return MoverComponent.SlogForceWalk; }
        }

        public bool SlogVFX
        {
            get { return MoverComponent.SlogVFX; }
        }
    }
}
