namespace Game
{
	/// <summary>
	/// The mood of the ship's crew, from the lowest morale to the highest.
	/// </summary>
	public enum MoraleStateType
	{
		Mutinous,
		Disgruntled,
		Content,
		Cheerful,
		Lively,
	}
}
