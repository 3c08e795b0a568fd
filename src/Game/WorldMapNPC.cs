using Game.GameData;
using Onyx;

namespace Game
{
	/// <summary>
	/// A ship or party that moves on the world map, led by a captain. World map movers move only
	/// while world time passes: ElapsedTime is the game time that passed this frame.
	/// </summary>
	public class WorldMapNPC : OnyxBehavior
	{
		public ShipCaptainGameDataReference ShipCaptain = new ShipCaptainGameDataReference();

		private static GameTimeInterval s_elapsedTime = new GameTimeInterval();
		private static int s_lastWorldSeconds = -1;
		private static int s_lastFrame = -1;

		public static GameTimeInterval ElapsedTime
		{
			get { return s_elapsedTime; }
		}

		protected override void OnyxUpdate()
		{
			base.OnyxUpdate();
			if (WorldTime.Instance == null || s_lastFrame == UnityEngine.Time.frameCount)
			{
				return;
			}
			s_lastFrame = UnityEngine.Time.frameCount;
			int now = WorldTime.Instance.CurrentTime.TotalSeconds;
			if (s_lastWorldSeconds >= 0)
			{
				s_elapsedTime.TotalSeconds = now - s_lastWorldSeconds;
			}
			s_lastWorldSeconds = now;
		}
	}
}
