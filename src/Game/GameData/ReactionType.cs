namespace Game.GameData
{
	/// <summary>
	/// The hit reaction a character's animation is playing.
	/// </summary>
	public enum ReactionType
	{
		None,
		Hit,
		Knockdown,
		Stun,
	}
}
