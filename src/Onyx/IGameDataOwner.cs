namespace Onyx
{
	/// <summary>
	/// Marks an object that owns game data of its own (a character, an item).
	/// </summary>
	public interface IGameDataOwner
	{
	}
}
