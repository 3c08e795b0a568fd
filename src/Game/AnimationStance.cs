namespace Game
{
	/// <summary>
	/// How a character holds what is in its hands, as the animator's stance parameters take it;
	/// none is an empty hand.
	/// </summary>
	public enum AnimationStance
	{
		none = 0,
		one_handed = 1,
		two_handed = 2,
		ranged = 3,
		shield = 4,
	}
}
