// Stand-in for the maker's data-format library (OEIFormats.FlowCharts.Conversations): a reply the
// player can choose, and how long it stays marked as read.
using System;

namespace OEIFormats.FlowCharts.Conversations
{
	[Serializable]
	public class PlayerResponseNode : FlowChartNode
	{
		public PersistenceType Persistence { get; set; }
	}
}
