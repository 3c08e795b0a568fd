namespace Game
{
	/// <summary>
	/// The status pose an animation status effect puts the character in; the effect's value is the
	/// enum value, and None clears it.
	/// </summary>
	public enum StatusEffectAnimType
	{
		None = 0,
		Stunned = 1,
		Paralyzed = 2,
		Petrified = 3,
		Prone = 4,
	}
}
