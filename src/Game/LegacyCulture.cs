namespace Game
{
	/// <summary>
	/// The cultures of the earlier game, as its saves number them (1 to 10; None when not read).
	/// </summary>
	public enum LegacyCulture
	{
		None,
		Aedyr,
		DeadfireArchipelago,
		IxamitlPlains,
		OldVailia,
		Rauatai,
		TheLivingLands,
		TheWhiteThatWends,
		TheDyrwood,
		TheVailianRepublics,
		Naasitaq,
	}
}
