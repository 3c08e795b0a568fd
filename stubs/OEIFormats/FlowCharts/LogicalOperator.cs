// Stand-in for the maker's data-format library (OEIFormats.FlowCharts): how a component of a
// conditional expression joins the components before it. Stored in the data as an integer.
namespace OEIFormats.FlowCharts
{
	public enum LogicalOperator
	{
		And = 0,
		Or = 1,
	}
}
