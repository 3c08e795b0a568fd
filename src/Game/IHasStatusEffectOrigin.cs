namespace Game
{
	/// <summary>
	/// An origin that can hand over the origin of type T in its chain itself.
	/// </summary>
	public interface IHasStatusEffectOrigin<T> where T : class
	{
		T GetOriginOfType();
	}
}
