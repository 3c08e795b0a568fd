// Stand-in for the maker's data-format library (OEIFormats.FlowCharts): scripts that run when a
// condition passes.
using System;
using System.Collections.Generic;

namespace OEIFormats.FlowCharts
{
	[Serializable]
	public class ConditionalScript
	{
		public ConditionalExpression Conditional { get; set; } = new ConditionalExpression();
		public List<ScriptCall> Scripts { get; set; } = new List<ScriptCall>();
	}
}
