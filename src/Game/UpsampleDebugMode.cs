namespace Game
{
	/// <summary>
	/// What the fog upsample shows for debugging: nothing else, or the edges where it falls back
	/// to the nearest sample.
	/// </summary>
	public enum UpsampleDebugMode
	{
		None,
		Edges,
	}
}
