using UnityEngine;

namespace Game
{
	/// <summary>
	/// A usable that the whole party walks up to: each party member goes to its own marker around
	/// the object before it is used.
	/// </summary>
	public abstract class UsableWithPartyMarkers : UsableWithExposedRadius
	{
		[Tooltip("Where the party members stand, in party order.")]
		public Transform[] PartyMarkers = new Transform[0];
	}
}
