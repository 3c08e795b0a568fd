/*
 * Serializable link from an ID to a MetaTeamGameData object. The first read of Data,
 * MetaTeamComponent or TeamList calls AssignReference, which asks the ResourceManager for the ID
 * and caches the result. If the object is missing or has the wrong type, it caches
 * MetaTeamGameData.Empty instead and, in play mode, clears the ID.
 */
using System;
using Onyx;
using UnityEngine;
using System.Collections.Generic;

namespace Game.GameData
{
	[Serializable]
	public class MetaTeamGameDataReference : GameDataReference
	{
		#region Static Fields

		private static Guid[] s_dataTypeIDs = new Guid[] { new Guid( MetaTeamGameData.DataTypeID ) };

		#endregion Static Fields

		#region Fields

		private MetaTeamGameData m_data = null;

		#endregion Fields

		#region Constructors

		public MetaTeamGameDataReference()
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
			return Data;
		}

		public override void AssignReference()
		{
			base.AssignReference();						
			// The 'as' cast gives null both for no match and for a different type.
			m_data = ResourceManager.GetGameDataObject( ID ) as MetaTeamGameData;
			if( m_data == null )
			{
				m_data = MetaTeamGameData.Empty;
				if( Application.isPlaying )
				{
					ID = Guid.Empty;
				}
			}
		}

		#endregion Methods

		#region Properties

		public MetaTeamGameData Data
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

		#region MetaTeamComponent

		public MetaTeamComponent MetaTeamComponent
		{
			get
			{
				if( m_data != null )
				{
					return m_data.MetaTeamComponent;
				}

				AssignReference();
				return m_data.MetaTeamComponent;
			}
		}

		/// <summary>
		/// Reads through MetaTeamComponent, so it resolves the reference if needed.
		/// </summary>
		public List<TeamGameData> TeamList
		{
			get { return MetaTeamComponent.TeamList; }
		}

		#endregion MetaTeamComponent

		#endregion Properties
	}
}
