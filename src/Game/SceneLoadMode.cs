namespace Game
{
	/// <summary>
	/// Whether a scene load replaces every open scene or is added beside them.
	/// </summary>
	public enum SceneLoadMode
	{
		Single,
		Additive,
	}
}
