namespace Game
{
	/// <summary>
	/// Whether an item added to an inventory merges into the stacks already there.
	/// </summary>
	public enum StackBehavior
	{
		Stack,
		DoNotStack
	}
}
