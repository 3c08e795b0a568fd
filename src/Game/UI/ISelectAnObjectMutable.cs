namespace Game.UI
{
	/// <summary>
	/// An ISelectAnObject whose selection can also be set from outside, e.g. by the populator that
	/// clones it.
	/// </summary>
	public interface ISelectAnObjectMutable<T> : ISelectAnObject<T>
	{
		new T SelectedObject { get; set; }
	}
}
