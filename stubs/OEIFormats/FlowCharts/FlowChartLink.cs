// Stand-in for the maker's data-format library (OEIFormats.FlowCharts): a directed link between two
// nodes of a flowchart, by node ID.
using System;

namespace OEIFormats.FlowCharts
{
	[Serializable]
	public class FlowChartLink
	{
		public int FromNodeID { get; set; }
		public int ToNodeID { get; set; }

		public FlowChartLink()
		{
		}

		public FlowChartLink(int fromNodeID, int toNodeID)
		{
			FromNodeID = fromNodeID;
			ToNodeID = toNodeID;
		}

		public override string ToString()
		{
			return FromNodeID + " -> " + ToNodeID;
		}
	}
}
