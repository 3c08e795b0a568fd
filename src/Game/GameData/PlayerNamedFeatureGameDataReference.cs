using System;
using System.Collections.Generic;
using Onyx;
using UnityEngine;

namespace Game.GameData
{
	/// <summary>
	/// Serializable link to a PlayerNamedFeatureGameData that resolves on first use and falls back to PlayerNamedFeatureGameData.Empty.
	/// </summary>
	[Serializable]
	public class PlayerNamedFeatureGameDataReference : GameDataReference
	{
		private static Guid[] s_dataTypeIDs = new Guid[] { new Guid(PlayerNamedFeatureGameData.DataTypeID) };

		private PlayerNamedFeatureGameData m_data;

		public PlayerNamedFeatureGameDataReference()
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

			m_data = ResourceManager.GetGameDataObject(ID) as PlayerNamedFeatureGameData;
			if (m_data == null)
			{
				m_data = PlayerNamedFeatureGameData.Empty;

				// At play time an unresolved ID is cleared; the editor keeps the authored value.
				if (Application.isPlaying)
				{
					ID = Guid.Empty;
				}
			}
		}

		public PlayerNamedFeatureGameData Data
		{
			get
			{
				if (m_data != null)
				{
					return m_data;
				}

				AssignReference();

				return m_data;
			}
		}

		public PlayerNamedFeatureComponent PlayerNamedFeatureComponent
		{
			get
			{
				return Data.PlayerNamedFeatureComponent;
			}
		}

	}
}
