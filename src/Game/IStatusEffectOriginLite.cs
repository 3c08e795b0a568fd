namespace Game
{
	/// <summary>
	/// Marks what can stand as the origin when status effect text is written: the game data of an
	/// ability or attack as well as live origins.
	/// </summary>
	public interface IStatusEffectOriginLite
	{
	}
}
