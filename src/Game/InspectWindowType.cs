namespace Game
{
	/// <summary>
	/// The size of inspect window that an inspectable wants.
	/// </summary>
	public enum InspectWindowType
	{
		Small,
		Large,
	}
}
