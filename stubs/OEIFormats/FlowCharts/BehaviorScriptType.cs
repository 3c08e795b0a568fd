// Stand-in for the maker's data-format library (OEIFormats.FlowCharts): node IDs reserved for script
// nodes in a behaviour flowchart.
namespace OEIFormats.FlowCharts
{
	public enum BehaviorScriptType
	{
		BehaviorScript = 2,
	}
}
