// Stand-in for the maker's data-format library (OEIFormats.FlowCharts): a node of a flowchart with
// its outgoing links, the condition to enter it and the scripts run on enter, update and exit.
using System;
using System.Collections.Generic;

namespace OEIFormats.FlowCharts
{
	[Serializable]
	public class FlowChartNode
	{
		public int NodeID { get; set; }
		public int ContainerNodeID { get; set; } = -1;
		public List<FlowChartLink> Links { get; set; } = new List<FlowChartLink>();
		public ConditionalExpression Conditionals { get; set; } = new ConditionalExpression();
		public List<ScriptCall> OnEnterScripts { get; set; } = new List<ScriptCall>();
		public List<ScriptCall> OnUpdateScripts { get; set; } = new List<ScriptCall>();
		public List<ScriptCall> OnExitScripts { get; set; } = new List<ScriptCall>();

		/// <summary>
		/// True if the node's condition calls the script with this signature.
		/// </summary>
		public bool HasConditional(string signature)
		{
			return Conditionals != null && Conditionals.ContainsCall(signature);
		}

		/// <summary>
		/// True if any of the node's enter, update or exit scripts has this signature.
		/// </summary>
		public bool HasScript(string signature)
		{
			return ContainsScript(OnEnterScripts, signature) || ContainsScript(OnUpdateScripts, signature) || ContainsScript(OnExitScripts, signature);
		}

		private static bool ContainsScript(List<ScriptCall> scripts, string signature)
		{
			if (scripts == null)
			{
				return false;
			}
			for (int i = 0; i < scripts.Count; ++i)
			{
				if (scripts[i] != null && scripts[i].Data != null && scripts[i].Data.FullName == signature)
				{
					return true;
				}
			}
			return false;
		}

		public override string ToString()
		{
			return GetType().Name + " " + NodeID;
		}
	}
}
