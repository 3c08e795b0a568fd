namespace Game.UI
{
	/// <summary>
	/// The screen shapes a custom UI layout can be made for.
	/// </summary>
	public enum UICustomLayoutType
	{
		Default,
		Widescreen,
		Ultrawide,
	}
}
