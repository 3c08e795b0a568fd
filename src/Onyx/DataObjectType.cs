namespace Onyx
{
	/// <summary>
	/// The kinds of data records a DataObject or DataReference can stand for.
	/// </summary>
	public enum DataObjectType
	{
		None,
		GameData,
		DecisionTree,
		Chatter,
		Quest,
		Conversation,
		GlobalScript
	}
}
