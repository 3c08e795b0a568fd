namespace Game.UI
{
	/// <summary>
	/// Whether an inventory zone is being stolen from, planted into, or neither.
	/// </summary>
	public enum PickpocketType
	{
		None,
		Pickpocket,
		ReversePickpocket,
	}
}
