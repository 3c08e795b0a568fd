using Game.GameData;

namespace Game
{
	/// <summary>
	/// The crew seating of a ship configuration, as the inventory and encounter code use it: how
	/// many are seated, seating a new hand in any empty slot, and whether every slot is filled.
	/// </summary>
	public class ShipCrewLayout
	{
		private readonly ShipConfiguration m_owner;

		public ShipCrewLayout(ShipConfiguration owner)
		{
			m_owner = owner;
		}

		public int Count
		{
			get { return m_owner.GetActiveCrewCount(); }
		}

		/// <summary>
		/// Seats the crew member in the first empty slot, in the order the ship data lists its jobs.
		/// </summary>
		public bool TryEquipCrewInEmpty(ShipCrewMember crewMember)
		{
			if (m_owner.ShipData == null || m_owner.ShipData.CrewSlots == null)
			{
				return false;
			}
			foreach (ShipCrewSlotCount slotCount in m_owner.ShipData.CrewSlots)
			{
				if (m_owner.TryAssignCrewInEmpty(slotCount.JobType, crewMember))
				{
					return true;
				}
			}
			return false;
		}

		public bool AreAllCrewSlotsFilled()
		{
			if (m_owner.ShipData == null || m_owner.ShipData.CrewSlots == null)
			{
				return true;
			}
			foreach (ShipCrewSlotCount slotCount in m_owner.ShipData.CrewSlots)
			{
				if (m_owner.GetActiveCrewCount(slotCount.JobType) < m_owner.GetSlotCount(slotCount.JobType))
				{
					return false;
				}
			}
			return true;
		}
	}
}
