namespace Game
{
	/// <summary>
	/// How glossary terms are turned into links when a text is prepared for display.
	/// </summary>
	[System.Flags]
	public enum GlossaryInsertParams
	{
		None = 0,
		NoLinks = 1
	}
}
