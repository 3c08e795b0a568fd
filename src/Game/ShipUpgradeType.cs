namespace Game
{
	/// <summary>
	/// The kinds of ship upgrade; the four cannon slots all take Cannons.
	/// </summary>
	public enum ShipUpgradeType
	{
		Hull,
		Sails,
		Cannons,
		Flag,
	}
}
