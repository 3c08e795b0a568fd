/*
 * Links serialized data to a UsableAudioEventListGameData by GUID and resolves the link lazily.
 * Data calls AssignReference on its first read. AssignReference looks the ID up in ResourceManager
 * and caches either the match or UsableAudioEventListGameData.Empty, so m_data is not null
 * afterwards and later reads skip the lookup. The component and sound properties all go through
 * Data.
 */
using System;
using System.Collections.Generic;
using Onyx;
using UnityEngine;

namespace Game.GameData
{
	/// <summary>
	/// Serializable link to a UsableAudioEventListGameData that resolves on first use and falls back to UsableAudioEventListGameData.Empty.
	/// </summary>
	[Serializable]
	public class UsableAudioEventListGameDataReference : GameDataReference
	{
		/// <summary>
		/// Built once from the DataTypeID constant; GetDataTypes returns this same array on every
		/// call.
		/// </summary>
		private static Guid[] s_dataTypeIDs = new Guid[] { new Guid(UsableAudioEventListGameData.DataTypeID) };

		private UsableAudioEventListGameData m_data;

		public UsableAudioEventListGameDataReference()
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

		public override void AssignReference()
		{
			base.AssignReference();

			m_data = ResourceManager.GetGameDataObject(ID) as UsableAudioEventListGameData;
			if (m_data == null)
			{
				m_data = UsableAudioEventListGameData.Empty;

				// At play time an unresolved ID is cleared; the editor keeps the authored value.
				if (Application.isPlaying)
				{
					ID = Guid.Empty;
				}
			}
		}

		public UsableAudioEventListGameData Data
		{
			get
			{
				if (m_data != null)
				{
					return m_data;
				}

				// Reached only before the first resolve, because AssignReference sets m_data on
				// both of its paths.
				AssignReference();

				return m_data;
			}
		}

		public AudioEventListComponent AudioEventListComponent
		{
			get
			{
				return Data.AudioEventListComponent;
			}
		}

		public UsableAudioEventListComponent UsableAudioEventListComponent
		{
			get
			{
				return Data.UsableAudioEventListComponent;
			}
		}

		public string UsedAudioEvent { get { return UsableAudioEventListComponent.UsedAudioEvent; } }
		public float UnloadBankDelay { get { return UsableAudioEventListComponent.UnloadBankDelay; } }
	}
}
