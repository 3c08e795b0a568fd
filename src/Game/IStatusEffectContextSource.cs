namespace Game
{
	/// <summary>
	/// Marks what a StatusEffectContext can answer stat queries from: a character's live effects
	/// or the effects listed in an ability's or attack's game data.
	/// </summary>
	public interface IStatusEffectContextSource
	{
	}
}
