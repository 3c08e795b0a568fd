/*
 * Serializable link from an ID to one MastersCallAttackGameData object, resolved on first use.
 * Data and the three component properties each return the cached object when there is one.
 * Otherwise they call AssignReference, which looks the ID up in the ResourceManager. When nothing
 * of this type matches, it falls back to MastersCallAttackGameData.Empty and clears the ID during
 * play.
 */
using System;
using Onyx;
using UnityEngine;

namespace Game.GameData
{
	[Serializable]
	public class MastersCallAttackGameDataReference : GameDataReference
	{
		#region Static Fields

		/// <summary>
		/// Shared by all instances. GetDataTypes returns this array itself.
		/// </summary>
		private static Guid[] s_dataTypeIDs = new Guid[] { new Guid( MastersCallAttackGameData.DataTypeID ) };

		#endregion Static Fields

		#region Fields

		private MastersCallAttackGameData m_data = null;

		#endregion Fields

		#region Constructors

		public MastersCallAttackGameDataReference()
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
			// Routes base-class access through the lazy Data getter.
			return Data;
		}

		public override void AssignReference()
		{
			base.AssignReference();						
			// The 'as' cast turns a wrong-typed object into null, so it is handled like a missing
			// one.
			m_data = ResourceManager.GetGameDataObject( ID ) as MastersCallAttackGameData;
			if( m_data == null )
			{
				m_data = MastersCallAttackGameData.Empty;
				// Only in play mode is the unmatched ID reset to Guid.Empty.
				if( Application.isPlaying )
				{
					ID = Guid.Empty;
				}
			}
		}

		#endregion Methods

		#region Properties

		public MastersCallAttackGameData Data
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

		#region AttackBaseComponent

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

		#endregion AttackBaseComponent
		#region MastersCallAttackComponent

		public MastersCallAttackComponent MastersCallAttackComponent
		{
			get
			{
				if( m_data != null )
				{
					return m_data.MastersCallAttackComponent;
				}

				AssignReference();
				return m_data.MastersCallAttackComponent;
			}
		}

		#endregion MastersCallAttackComponent
		#region TeleportAttackComponent

		public TeleportAttackComponent TeleportAttackComponent
		{
			get
			{
				if( m_data != null )
				{
					return m_data.TeleportAttackComponent;
				}

				AssignReference();
				return m_data.TeleportAttackComponent;
			}
		}

		#endregion TeleportAttackComponent

		#endregion Properties
	}
}
