namespace Game
{
	/// <summary>
	/// How well a character knows another's stats.
	/// </summary>
	public enum BestiaryCertainty
	{
		Unknown,
		Estimated,
		Exact,
	}
}
