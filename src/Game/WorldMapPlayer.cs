using Game.GameData;
using Onyx;

namespace Game
{
	/// <summary>
	/// The party's marker on the world map: walking on land or sailing the ship.
	/// </summary>
	public class WorldMapPlayer : SingletonBehavior<WorldMapPlayer>
	{
		public WorldMapTransitMode CurrentTransitMode = WorldMapTransitMode.Walking;

		/// <summary>
		/// The navigation areas open to the mode: land for walking, deep water for sailing, and the
		/// shallows for both when asked for.
		/// </summary>
		public static int GetValidLayersMask(WorldMapTransitMode mode, bool includeShallows)
		{
			int mask = 0;
			if (mode == WorldMapTransitMode.Walking || mode == WorldMapTransitMode.Any)
			{
				mask |= 1 << WorldMapController.WorldMapLand;
			}
			if (mode == WorldMapTransitMode.Sailing || mode == WorldMapTransitMode.Any)
			{
				mask |= 1 << WorldMapController.WorldMapDeepWater;
			}
			if (includeShallows)
			{
				mask |= 1 << WorldMapController.WorldMapWater;
			}
			return mask;
		}
	}
}
