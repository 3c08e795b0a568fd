namespace Game
{
	/// <summary>
	/// Where a status effect's text is shown, which decides how much of it is written.
	/// </summary>
	public enum StatusEffectFormatMode
	{
		Default,
		InspectWindow,
		Tooltip,
		PartyBar,
		CombatLog,
		Attack
	}
}
