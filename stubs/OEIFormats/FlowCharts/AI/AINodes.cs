// Stand-in for the maker's data-format library (OEIFormats.FlowCharts.AI): the node kinds of AI
// behaviour flowcharts and decision trees, and the links of a decision tree.
using System;

namespace OEIFormats.FlowCharts.AI
{
	/// <summary>A state of an AI behaviour.</summary>
	[Serializable]
	public class AIStateNode : FlowChartNode
	{
	}

	/// <summary>The node whose links are tested from every state of the behaviour.</summary>
	[Serializable]
	public class GlobalAIStateNode : FlowChartNode
	{
	}

	/// <summary>A decision tree node whose condition chooses its branch.</summary>
	[Serializable]
	public class AIConditionalNode : FlowChartNode
	{
		/// <summary>How the node picks among its children.</summary>
		public DecisionTreePlayType PlayType { get; set; }
	}

	/// <summary>How a decision tree node picks among its children.</summary>
	public enum DecisionTreePlayType
	{
		Random,
	}

	/// <summary>A decision tree node that names an action to take.</summary>
	[Serializable]
	public class AIActionNode : FlowChartNode
	{
	}

	[Serializable]
	public class AIDecisionTreeLink : FlowChartLink
	{
		public AIDecisionTreeLink()
		{
		}

		public AIDecisionTreeLink(int fromNodeID, int toNodeID) : base(fromNodeID, toNodeID)
		{
		}
	}
}
