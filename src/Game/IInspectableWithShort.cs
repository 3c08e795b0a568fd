namespace Game
{
	/// <summary>
	/// Something the inspect window can show that also has a one-line description.
	/// </summary>
	public interface IInspectableWithShort : IInspectable
	{
		string GetShortDescription();
	}
}
