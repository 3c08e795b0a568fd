using Onyx;
using UnityEngine;

namespace Game
{
	/// <summary>
	/// The spot on the world map where the party's marker stops to reach a location's usable.
	/// Arriving there hands the arrival to the usable.
	/// </summary>
	public class WorldMapInteractionPoint : OnyxBehavior
	{
		public WorldMapPersistentUsable Usable;
	}
}
