namespace Game.UI
{
	/// <summary>
	/// How freely the ship's items can be handled at the moment, from the most restricted up: in a
	/// ship duel, at sea, anchored at a landing, docked at a city, docked at a city with a shipyard.
	/// </summary>
	public enum ShipAccessLevel
	{
		InCombat,
		AtSea,
		Anchored,
		Docked,
		DockedAtShipyard,
	}
}
