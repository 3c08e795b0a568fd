namespace Game.UI
{
	/// <summary>
	/// A window or tooltip that can switch its content between the plain and the advanced form.
	/// </summary>
	public interface IAdvancedModeCapable
	{
		bool IsAdvancedMode { get; }
	}
}
