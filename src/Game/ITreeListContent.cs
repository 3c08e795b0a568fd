namespace Game
{
	/// <summary>
	/// An entry a tree list can show, such as a cyclopedia entry.
	/// </summary>
	public interface ITreeListContent
	{
		string GetTreeListDisplayName();
	}
}
