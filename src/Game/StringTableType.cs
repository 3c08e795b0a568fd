namespace Game
{
	/// <summary>
	/// The localized string tables. Each table is one file per language (see StringTableManager).
	/// </summary>
	public enum StringTableType
	{
		Gui,
		Characters,
		Items,
		Abilities,
		StatusEffects,
		Tooltips,
		Maps,
		Factions,
		Cyclopedia,
		Backstory,
		Tutorial,
		LoadingTips,
		ShipDuel,
		CustomAI
	}
}
