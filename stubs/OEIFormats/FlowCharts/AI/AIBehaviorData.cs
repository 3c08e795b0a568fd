// Stand-in for the maker's data-format library (OEIFormats.FlowCharts.AI): an AI behaviour, a
// flowchart of AI states with a script node for the behaviour's own enter/exit scripts.
using System;

namespace OEIFormats.FlowCharts.AI
{
	[Serializable]
	public class AIBehaviorData : FlowChart
	{
		/// <summary>
		/// Never null: a behaviour without a script node has an empty one.
		/// </summary>
		public ScriptNode BehaviorScriptNode { get; set; } = new ScriptNode();

		public virtual void OverrideContents(AIBehaviorData aiBehaviorData)
		{
			CopyContents(aiBehaviorData);
			BehaviorScriptNode = aiBehaviorData.BehaviorScriptNode;
		}
	}
}
