using System;

namespace Game
{
	/// <summary>
	/// The game difficulties at which an encounter creature is spawned.
	/// </summary>
	[Flags]
	public enum SpawnDifficultySettings
	{
		None = 0,
		Easy = 1,
		Normal = 2,
		Hard = 4,
		PathOfTheDamned = 8,
		All = Easy | Normal | Hard | PathOfTheDamned,
	}
}
