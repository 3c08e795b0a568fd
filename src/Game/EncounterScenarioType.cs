namespace Game
{
	/// <summary>
	/// How the party meets a random encounter, which picks the placement variant that is spawned.
	/// </summary>
	public enum EncounterScenarioType
	{
		Standard,
		Ambush,
		Surrounded,
	}
}
