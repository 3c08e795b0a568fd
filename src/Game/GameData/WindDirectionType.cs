namespace Game.GameData
{
	/// <summary>
	/// Whether a wind blows from its given direction (Clear) or from a direction picked at random.
	/// </summary>
	public enum WindDirectionType
	{
		Clear,
		Random,
	}
}
