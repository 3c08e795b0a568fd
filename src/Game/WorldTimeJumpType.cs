namespace Game
{
	/// <summary>
	/// Why the world clock jumped ahead at once, passed to the listeners of the jump.
	/// </summary>
	public enum WorldTimeJumpType
	{
		Rest,
		Travel,
		Script,
	}
}
