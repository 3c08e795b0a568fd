namespace Game
{
	/// <summary>
	/// Marks what holds a character's abilities.
	/// </summary>
	public interface IAbilityOwner
	{
	}
}
