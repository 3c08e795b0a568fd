namespace Game
{
	/// <summary>
	/// The shape a fog volume fills: its transform's unit cube or unit sphere.
	/// </summary>
	public enum FogVolumeType
	{
		Box,
		Sphere,
	}
}
