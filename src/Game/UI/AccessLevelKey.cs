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
	}
}
