using UnityEngine;

namespace Game
{
	/// <summary>
	/// Render settings of the world map's landmasses and fog: how fast the fog texture scrolls and
	/// how often it repeats across the map.
	/// </summary>
	public class WorldMapRenderSettings : ScriptableObject
	{
		public float FogScrollSpeed = 0.01f;
		public float FogTileSize = 8f;
	}
}
