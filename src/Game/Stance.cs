namespace Game
{
	/// <summary>
	/// How many hands a weapon is held in.
	/// </summary>
	public enum Stance
	{
		OneHanded,
		TwoHanded,
	}
}
