namespace Game
{
	/// <summary>
	/// An origin with its own name for where a status effect came from.
	/// </summary>
	public interface IStatusEffectOriginDisplayName
	{
		string GetNameAsEffectOrigin();
	}
}
