/*
 * Serializable link from an ID to a ModalGroupGameData object, resolved the first time Data or
 * ModalGroupComponent is read and then cached. If the lookup finds nothing of this type, the link
 * holds ModalGroupGameData.Empty and, while playing, its ID is cleared. The display name and
 * MustBeActive read through the component.
 */
using System;
using Onyx;
using UnityEngine;

namespace Game.GameData
{
	[Serializable]
	public class ModalGroupGameDataReference : GameDataReference
	{
		#region Static Fields

		private static Guid[] s_dataTypeIDs = new Guid[] { new Guid( ModalGroupGameData.DataTypeID ) };

		#endregion Static Fields

		#region Fields

		private ModalGroupGameData m_data = null;

		#endregion Fields

		#region Constructors

		public ModalGroupGameDataReference()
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
			// The 'as' cast makes a wrong-typed object count as missing.
			m_data = ResourceManager.GetGameDataObject( ID ) as ModalGroupGameData;
			if( m_data == null )
			{
				m_data = ModalGroupGameData.Empty;
				if( Application.isPlaying )
				{
					// Reset only in play mode.
					ID = Guid.Empty;
				}
			}
		}

		#endregion Methods

		#region Properties

		public ModalGroupGameData Data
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

		#region ModalGroupComponent

		public ModalGroupComponent ModalGroupComponent
		{
			get
			{
				if( m_data != null )
				{
					return m_data.ModalGroupComponent;
				}

				AssignReference();
				return m_data.ModalGroupComponent;
			}
		}

		/// <summary>
		/// DisplayName is an int while GetDisplayName returns a string. Both come from the
		/// component, and the gender overload passes its argument on unchanged.
		/// </summary>
		public Int32 DisplayName
		{
			get { return ModalGroupComponent.DisplayName; }
		}
		
		public String GetDisplayName()
		{
			return ModalGroupComponent.GetDisplayName();
		}

		public String GetDisplayName(Gender gender)
		{
			return ModalGroupComponent.GetDisplayName(gender);
		}

		public Boolean MustBeActive
		{
			get { return ModalGroupComponent.MustBeActive; }
		}

		#endregion ModalGroupComponent

		#endregion Properties
	}
}
