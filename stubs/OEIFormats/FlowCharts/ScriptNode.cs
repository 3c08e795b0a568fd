// Stand-in for the maker's data-format library (OEIFormats.FlowCharts): a node that only holds
// scripts (for example the enter/exit scripts of a whole AI behaviour).
using System;

namespace OEIFormats.FlowCharts
{
	[Serializable]
	public class ScriptNode : FlowChartNode
	{
	}
}
