namespace Game.UI
{
	/// <summary>
	/// A widget whose text has more to show in advanced mode (full names beside the icons).
	/// </summary>
	public interface IAdvancedModeContent
	{
		bool HasAdvancedContent { get; }
	}
}
