namespace Game
{
	/// <summary>
	/// Where the settings of the game clock are read from: the world time of the game being played.
	/// </summary>
	public static class WorldTimeSettings
	{
		public static WorldTime TimeComponent
		{
			get { return WorldTime.Instance; }
		}
	}
}
