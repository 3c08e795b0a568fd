namespace Game
{
	/// <summary>
	/// Marks what can make attacks.
	/// </summary>
	public interface IAttacker
	{
	}
}
