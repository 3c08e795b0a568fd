namespace Game.UI
{
	/// <summary>
	/// Tree list content that has entries below it; they are added to its item when it is opened.
	/// </summary>
	public interface ITreeListContentWithChildren : ITreeListContent
	{
		void LoadTreeListChildren(UITreeListItem intoItem);
	}
}
