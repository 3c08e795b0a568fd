namespace Game
{
	/// <summary>
	/// How a character's name is written.
	/// </summary>
	[System.Flags]
	public enum NameStyle
	{
		None = 0,
		Colored = 1,
		Linked = 2,
		LinkedTooltipOnly = 4,
	}
}
