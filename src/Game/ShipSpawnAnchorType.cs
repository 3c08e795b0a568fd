namespace Game
{
	/// <summary>
	/// Where a spawned ship is anchored; None leaves it at the spawn point.
	/// </summary>
	public enum ShipSpawnAnchorType
	{
		None,
		Anchored,
		Docked,
	}
}
