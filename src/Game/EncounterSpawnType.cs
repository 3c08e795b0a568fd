namespace Game
{
	/// <summary>
	/// Which creatures a random encounter spawn point takes; ANY takes every kind.
	/// Passive creatures are spawned without being made hostile to the party.
	/// </summary>
	public enum EncounterSpawnType
	{
		ANY,
		Hostile,
		Passive,
	}
}
