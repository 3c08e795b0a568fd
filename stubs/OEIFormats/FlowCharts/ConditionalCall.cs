// Stand-in for the maker's data-format library (OEIFormats.FlowCharts): a call to one conditional
// script, optionally negated.
using System;

namespace OEIFormats.FlowCharts
{
	[Serializable]
	public class ConditionalCall : ExpressionComponent
	{
		public bool Not { get; set; }
		public ScriptCallData Data { get; set; } = new ScriptCallData();

		public override bool Evaluate(Func<ConditionalCall, bool> evaluateCall)
		{
			bool result = evaluateCall(this);
			return Not ? !result : result;
		}

		public override ExpressionComponent Clone()
		{
			ConditionalCall copy = new ConditionalCall();
			copy.Operator = Operator;
			copy.Not = Not;
			copy.Data = Data != null ? Data.Clone() : null;
			return copy;
		}

		public override string ToString()
		{
			return (Not ? "NOT " : string.Empty) + (Data != null ? Data.ToString() : "(null)");
		}
	}
}
