using System;

namespace Game.UI
{
	/// <summary>
	/// Parts of the in-game HUD that can be hidden on their own (bit flags).
	/// </summary>
	[Flags]
	public enum HUDVisibleFlags
	{
		None = 0,
		InGameUI = 1 << 0,
		ActionBar = 1 << 1,
		PartyBar = 1 << 2,
		CombatLog = 1 << 3,
		All = InGameUI | ActionBar | PartyBar | CombatLog,
	}
}
