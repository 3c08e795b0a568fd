namespace Game
{
	/// <summary>
	/// The named colours of the interface palette held by UIGlobalColor.
	/// </summary>
	public enum PresetColor
	{
		White,
		BrownNeutral,
		BrownInactive,
		DarkDisabled,
		HostileEffect,
		HostileSuppressedEffect,
		SuppressedEffect,
		Concentration,
		ConsoleSystemMessage,
		Money,
		Rations,
		Water,
		Count
	}
}
