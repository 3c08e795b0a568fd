namespace Game
{
	/// <summary>
	/// The AI of a ship or party token that travels the world map; its NPC data (the ship
	/// captain) sets how close it has to come to its target.
	/// </summary>
	public class WorldMapAIController : AIController
	{
		private WorldMapNPC m_worldMapNPC;

		public WorldMapNPC WorldMapNPC { get { return m_worldMapNPC; } }

		public override void CacheComponents()
		{
			base.CacheComponents();
			m_worldMapNPC = GetComponent<WorldMapNPC>();
		}
	}
}
