namespace Game.UI
{
	/// <summary>
	/// How freely the party can handle its items at the moment, from the most restricted up. A
	/// zone's restriction is met when the current level is at least the restriction.
	/// Validated marks a legacy restriction field that has already been copied into its key.
	/// </summary>
	public enum AccessLevel
	{
		Validated = -1,
		InCombat,
		InField,
		Rest,
	}
}
