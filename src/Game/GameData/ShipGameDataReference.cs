using System;
using System.Collections.Generic;
using Onyx;
using UnityEngine;

namespace Game.GameData
{
	/// <summary>
	/// Serializable link to a ShipGameData that resolves on first use and falls back to ShipGameData.Empty.
	/// </summary>
	[Serializable]
	public class ShipGameDataReference : GameDataReference
	{
		private static Guid[] s_dataTypeIDs = new Guid[] { new Guid(ShipGameData.DataTypeID) };

		private ShipGameData m_data;

		public ShipGameDataReference()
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

			m_data = ResourceManager.GetGameDataObject(ID) as ShipGameData;
			if (m_data == null)
			{
				m_data = ShipGameData.Empty;

				// At play time an unresolved ID is cleared; the editor keeps the authored value.
				if (Application.isPlaying)
				{
					ID = Guid.Empty;
				}
			}
		}

		public ShipGameData Data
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

		public ShipComponent ShipComponent
		{
			get
			{
				return Data.ShipComponent;
			}
		}

		public string ShipPrefab { get { return ShipComponent.ShipPrefab; } }
		public int StartingCrewCount { get { return ShipComponent.StartingCrewCount; } }
		public ShipCrewSlotCount[] CrewSlots { get { return ShipComponent.CrewSlots; } }
		public ShipAttributeValue[] Attributes { get { return ShipComponent.Attributes; } }
	}
}
