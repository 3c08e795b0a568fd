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

		/// <summary>
		/// The marker of the party member at this index, or the object itself when there are too
		/// few markers.
		/// </summary>
		public Transform GetPartyMarker( int partyIndex )
		{
			if ( PartyMarkers != null && partyIndex >= 0 && partyIndex < PartyMarkers.Length && PartyMarkers[partyIndex] != null )
				return PartyMarkers[partyIndex];
			return transform;
		}
	}
}
