/*
 * Serializable link from an ID to a MinorBlightsAbilityGameData object, resolved on first use and
 * cached. Besides Data, it exposes the GenericAbilityComponent, MinorBlightsAbilityComponent and
 * ProgressionUnlockableComponent. Each of these resolves the link if it has not been resolved yet.
 * A missing or wrong-typed object is replaced by MinorBlightsAbilityGameData.Empty, and during
 * play the ID is cleared too.
 */
using System;
using Onyx;
using UnityEngine;
using System.Collections.Generic;

namespace Game.GameData
{
	[Serializable]
	public class MinorBlightsAbilityGameDataReference : GameDataReference
	{
		#region Static Fields

		private static Guid[] s_dataTypeIDs = new Guid[] { new Guid( MinorBlightsAbilityGameData.DataTypeID ) };

		#endregion Static Fields

		#region Fields

		private MinorBlightsAbilityGameData m_data = null;

		#endregion Fields

		#region Constructors

		public MinorBlightsAbilityGameDataReference()
		{
		}

		#endregion Constructors

		#region Methods

		public override Guid[] GetDataTypes()
		{
			return s_dataTypeIDs;
		}
		
		/// <summary>
		/// Returns Data, so base-class access goes through the same lazy resolve.
		/// </summary>
		protected override GameDataObject GetGameDataObject()
		{
			return Data;
		}

		public override void AssignReference()
		{
			base.AssignReference();						
			// No match and a type mismatch both give null here.
			m_data = ResourceManager.GetGameDataObject( ID ) as MinorBlightsAbilityGameData;
			if( m_data == null )
			{
				m_data = MinorBlightsAbilityGameData.Empty;
				if( Application.isPlaying )
				{
					// Outside play mode the unmatched ID is kept; only play mode clears it.
					ID = Guid.Empty;
				}
			}
		}

		#endregion Methods

		#region Properties

		public MinorBlightsAbilityGameData Data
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
		#region MinorBlightsAbilityComponent

		public MinorBlightsAbilityComponent MinorBlightsAbilityComponent
		{
			get
			{
				if( m_data != null )
				{
					return m_data.MinorBlightsAbilityComponent;
				}

				AssignReference();
				return m_data.MinorBlightsAbilityComponent;
			}
		}

		/// <summary>
		/// Reaches the weapon list through MinorBlightsAbilityComponent, resolving the reference
		/// first if needed.
		/// </summary>
		public List<EquippableGameData> WeaponPrefabs
		{
			get { return MinorBlightsAbilityComponent.WeaponPrefabs; }
		}

		#endregion MinorBlightsAbilityComponent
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

		#endregion Properties
	}
}
