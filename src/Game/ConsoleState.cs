namespace Game
{
	/// <summary>
	/// Which message log view shows a message: the normal one, the verbose one (with the full
	/// breakdowns), or both.
	/// </summary>
	public enum ConsoleState
	{
		Normal,
		Verbose,
		Both,
	}
}
