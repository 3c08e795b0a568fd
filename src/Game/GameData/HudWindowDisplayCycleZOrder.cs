namespace Game.GameData
{
	/// <summary>
	/// The order of the party windows when the player cycles through them.
	/// </summary>
	public enum HudWindowDisplayCycleZOrder
	{
		WindowDisplayInventory,
		WindowDisplayCharacterSheet,
	}
}
