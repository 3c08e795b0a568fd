namespace Game.GameData
{
	/// <summary>
	/// The general kind of ambient music: none, the area's exploration music, or the tension
	/// music before a fight. A state with an ID plays that custom music instead.
	/// </summary>
	public enum AmbientMusicStateType
	{
		None,
		Exploration,
		Tension,
	}
}
