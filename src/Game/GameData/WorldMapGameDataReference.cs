using System;
using System.Collections.Generic;
using Onyx;
using UnityEngine;

namespace Game.GameData
{
	/// <summary>
	/// Serializable link to a WorldMapGameData that resolves on first use and falls back to WorldMapGameData.Empty.
	/// </summary>
	[Serializable]
	public class WorldMapGameDataReference : GameDataReference
	{
		private static Guid[] s_dataTypeIDs = new Guid[] { new Guid(WorldMapGameData.DataTypeID) };

		private WorldMapGameData m_data;

		public WorldMapGameDataReference()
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

			m_data = ResourceManager.GetGameDataObject(ID) as WorldMapGameData;
			if (m_data == null)
			{
				m_data = WorldMapGameData.Empty;

				// At play time an unresolved ID is cleared; the editor keeps the authored value.
				if (Application.isPlaying)
				{
					ID = Guid.Empty;
				}
			}
		}

		public WorldMapGameData Data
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

		public WorldMapComponent WorldMapComponent
		{
			get
			{
				return Data.WorldMapComponent;
			}
		}

	}
}
