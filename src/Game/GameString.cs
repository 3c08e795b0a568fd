namespace Game
{
	/// <summary>
	/// Named rows of the Gui string table for texts built from parts, kept apart from the numbered
	/// rows the code asks for directly (like GuiStringTable.Index).
	/// </summary>
	public static class GameString
	{
		public enum FormStringIDs
		{
			SKILL = 90501,
			SKILL_ASSIST,
			ASSIST_SHORT,
			ASSIST_SUMMARY_FORMAT,
		}
	}
}
