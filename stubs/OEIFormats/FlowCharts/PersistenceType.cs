// Stand-in for the maker's data-format library (OEIFormats.FlowCharts): how long a node stays marked
// as visited.
namespace OEIFormats.FlowCharts
{
	public enum PersistenceType
	{
		None = 0,
		OncePerConversation = 1,
		OnceEver = 2,
		SubTree = 3,
	}
}
