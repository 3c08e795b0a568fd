using System;

namespace Game.UI
{
	/// <summary>
	/// The minimum party and ship access levels at which an inventory action is allowed. The
	/// default (InCombat for both) allows it always.
	/// </summary>
	[Serializable]
	public struct AccessLevelKey
	{
		public AccessLevel AccessLevel;

		public ShipAccessLevel ShipAccessLevel;

		/// <summary>
		/// True when both current levels reach this key's minimums.
		/// </summary>
		public bool IsMet(AccessLevel current, ShipAccessLevel currentShip)
		{
			return current >= AccessLevel && currentShip >= ShipAccessLevel;
		}
	}
}
