using System;
using Onyx;
using UnityEngine;

namespace Game.GameData
{
	/// <summary>
	/// Auto-generated GameDataReference - DO NOT MODIFY
	/// </summary>
	[System.Serializable]
	public class ShieldAudioEventListGameDataReference : GameDataReference
	{
		// Data type IDs assigned to data generated from this reference
		private static Guid[] s_dataTypeIDs = new Guid[] { new Guid( ShieldAudioEventListGameData.DataTypeID ) };

		// Reference to the actual data, safe to access directly, will refresh itself if it doesn't currently point to anything
 		private ShieldAudioEventListGameData m_data = null;

		public ShieldAudioEventListGameDataReference()
		{
		}
		
		public override Guid[] GetDataTypes()
		{
			return s_dataTypeIDs;
		}

		protected override GameDataObject GetGameDataObject()
		{
			return Data;
		}

		public ShieldAudioEventListGameData Data
		{
			get
			{
				if (m_data != null)
					return m_data;
				AssignReference();
				return m_data;
			}
		}

		/// <summary>
		/// Unresolved or wrongly typed IDs become the shared Empty object; the ID is cleared only
		/// when the application is playing.
		/// </summary>
		public override void AssignReference()
		{
			base.AssignReference();
			m_data = ResourceManager.GetGameDataObject(ID) as ShieldAudioEventListGameData;
			
			if (m_data == null)
			{
				// assign empty game data
				m_data = ShieldAudioEventListGameData.Empty;
				if (Application.isPlaying)
					ID = Guid.Empty;
			}
		}

		/// <summary>
		/// Both component accessors resolve lazily, and the event name properties below rely on
		/// that.
		/// </summary>
		public ShieldAudioEventListComponent ShieldAudioEventListComponent { get { if (m_data != null) return m_data.ShieldAudioEventListComponent; AssignReference(); return m_data.ShieldAudioEventListComponent; } }
		public AudioEventListComponent AudioEventListComponent { get { if (m_data != null) return m_data.AudioEventListComponent; AssignReference(); return m_data.AudioEventListComponent; } }
		public String SwitchAudioEvent { get { return ShieldAudioEventListComponent.SwitchAudioEvent; } }
		public String EquipAudioEvent { get { return ShieldAudioEventListComponent.EquipAudioEvent; } }
		public String HolsterAudioEvent { get { return ShieldAudioEventListComponent.HolsterAudioEvent; } }
	}
}
