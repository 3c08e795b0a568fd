namespace Game
{
	/// <summary>
	/// Rows of the Gui string table for the stat texts of weapon attacks, kept apart from the
	/// numbered rows the code asks for directly (like GuiStringTable.Index).
	/// </summary>
	public enum StrRes
	{
		StatsDefendedBy = 90401,
		StatsDefendedByValue,
		StatsDamageTooltip,
		StatsPenetrationTooltip,
		StatsInterruptsTooltip,
	}
}
