namespace Game
{
	/// <summary>
	/// What the fog shader shows instead of the fog, for debugging: nothing else, the volume
	/// density, the lighting, or the noise.
	/// </summary>
	public enum DebugMode
	{
		None,
		Density,
		Lighting,
		Noise,
	}
}
