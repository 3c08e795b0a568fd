namespace Game.UI
{
	/// <summary>
	/// Where a scripted interaction page places its text: beside a picture (on the left or the
	/// right page) or across the whole book.
	/// </summary>
	public enum ScriptedInteractionTextStyle
	{
		Left,
		Right,
		Full,
	}
}
