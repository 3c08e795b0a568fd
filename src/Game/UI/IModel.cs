namespace Game.UI
{
	/// <summary>
	/// Marks a plain data entry that a UI screen shows (a news or package entry read from XML).
	/// </summary>
	public interface IModel
	{
		int ID { get; }
	}
}
