namespace Game
{
	/// <summary>
	/// Where the player's ship lies: at sea, at a landing or in a city's harbour.
	/// </summary>
	public enum ShipDockedState
	{
		AtSea,
		AtLanding,
		AtCity,
	}
}
