// Stand-in for the maker's data-format library (OEIFormats.FlowCharts.AI): an AI decision tree, a
// flowchart of conditional, action and targeting nodes.
using System;

namespace OEIFormats.FlowCharts.AI
{
	[Serializable]
	public class AIDecisionTreeData : FlowChart
	{
		public virtual void OverrideContents(AIDecisionTreeData aiDecisionTreeData)
		{
			CopyContents(aiDecisionTreeData);
		}
	}
}
