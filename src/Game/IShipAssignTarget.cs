using System.Collections.Generic;

namespace Game
{
	/// <summary>
	/// Something crew members can be assigned to on a ship: a crew job or a duel event.
	/// </summary>
	public interface IShipAssignTarget
	{
		/// <summary>
		/// How many crew members fit.
		/// </summary>
		int GetMaxSlots( ShipState state );

		/// <summary>
		/// False for a target that only holds crew without giving them work.
		/// </summary>
		bool IsRealSlot { get; }

		void SortCrew( List<ShipCrewMember> crewMembers );
	}
}
