using System;

namespace Game
{
	/// <summary>
	/// The scalers that raise the difficulty of content for a stronger party. Content names the
	/// scalers that apply to it; a scaler works only while the player has it enabled.
	/// </summary>
	[Flags]
	public enum DifficultyScaler
	{
		NONE = 0,
		BASE_GAME = 1 << 0,
		EXPANSION_1 = 1 << 1,
		EXPANSION_2 = 1 << 2,
		EXPANSION_3 = 1 << 3,
	}
}
