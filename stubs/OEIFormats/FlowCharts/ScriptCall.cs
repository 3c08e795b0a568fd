// Stand-in for the maker's data-format library (OEIFormats.FlowCharts): a call to one script, with
// a condition that decides whether it runs.
using System;

namespace OEIFormats.FlowCharts
{
	[Serializable]
	public class ScriptCall
	{
		public ScriptCallData Data { get; set; } = new ScriptCallData();
		public ConditionalExpression Conditional { get; set; } = new ConditionalExpression();

		public override string ToString()
		{
			return Data != null ? Data.ToString() : base.ToString();
		}
	}
}
