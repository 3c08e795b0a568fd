/*
 * Serializable link from an ID to a MirrorAbilityGameData object. Data, the three component
 * properties and NumberOfCopies each check the cache in m_data and otherwise call AssignReference.
 * That call asks the ResourceManager for the ID, and on a missing or wrong-typed object stores
 * MirrorAbilityGameData.Empty and, in play mode, clears the ID.
 */
using System;
using Onyx;
using UnityEngine;

namespace Game.GameData
{
	[Serializable]
	public class MirrorAbilityGameDataReference : GameDataReference
	{
		#region Static Fields

		/// <summary>
		/// Same array for every instance and every call.
		/// </summary>
		private static Guid[] s_dataTypeIDs = new Guid[] { new Guid( MirrorAbilityGameData.DataTypeID ) };

		#endregion Static Fields

		#region Fields

		private MirrorAbilityGameData m_data = null;

		#endregion Fields

		#region Constructors

		public MirrorAbilityGameDataReference()
		{
		}

		#endregion Constructors

		#region Methods

		public override Guid[] GetDataTypes()
		{
			return s_dataTypeIDs;
		}
		
		protected override GameDataObject GetGameDataObject()
		{
			// Lets base-class code reach the object through the lazy getter.
			return Data;
		}

		public override void AssignReference()
		{
			base.AssignReference();						
			// Null covers both an unknown ID and an object of another type.
			m_data = ResourceManager.GetGameDataObject( ID ) as MirrorAbilityGameData;
			if( m_data == null )
			{
				m_data = MirrorAbilityGameData.Empty;
				// Only in play mode is the ID reset, so outside play mode it keeps the value as
				// set.
				if( Application.isPlaying )
				{
					ID = Guid.Empty;
				}
			}
		}

		#endregion Methods

		#region Properties

		public MirrorAbilityGameData Data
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

		#region GenericAbilityComponent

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

		#endregion GenericAbilityComponent
		#region ProgressionUnlockableComponent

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

		#endregion ProgressionUnlockableComponent
		#region MirrorAbilityComponent

		public MirrorAbilityComponent MirrorAbilityComponent
		{
			get
			{
				if( m_data != null )
				{
					return m_data.MirrorAbilityComponent;
				}

				AssignReference();
				return m_data.MirrorAbilityComponent;
			}
		}

		/// <summary>
		/// Resolves through MirrorAbilityComponent on a fresh reference.
		/// </summary>
		public Int32 NumberOfCopies
		{
			get { return MirrorAbilityComponent.NumberOfCopies; }
		}

		#endregion MirrorAbilityComponent

		#endregion Properties
	}
}
