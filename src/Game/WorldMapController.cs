using Onyx;
using UnityEngine;

namespace Game
{
	/// <summary>
	/// The world map scene's controller: the map's extent on the ground plane (x, z as the rect's
	/// x, y), which the fog of war covers, and the player's marker on it. The WorldMap* constants
	/// are the world map's navigation areas.
	/// </summary>
	public class WorldMapController : SingletonBehavior<WorldMapController>
	{
		public const int WorldMapLand = 3;
		public const int WorldMapWater = 4;
		public const int WorldMapDeepWater = 5;

		public Rect Bounds = new Rect(0f, 0f, 1024f, 1024f);

		private WorldMapPlayer m_player;

		public WorldMapPlayer Player
		{
			get
			{
				if (m_player == null)
				{
					m_player = GetComponentInChildren<WorldMapPlayer>();
					if (m_player == null)
					{
						m_player = WorldMapPlayer.Instance;
					}
				}
				return m_player;
			}
		}
	}
}
