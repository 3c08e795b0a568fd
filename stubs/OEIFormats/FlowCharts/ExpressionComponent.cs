// Stand-in for the maker's data-format library (OEIFormats.FlowCharts): one term of a conditional
// expression, either a single conditional call or a nested expression.
using System;

namespace OEIFormats.FlowCharts
{
	[Serializable]
	public abstract class ExpressionComponent
	{
		/// <summary>
		/// How this component joins the components before it in its expression. Ignored for the
		/// first component.
		/// </summary>
		public LogicalOperator Operator { get; set; }

		/// <summary>
		/// Evaluates this component; the caller supplies the evaluation of a single call.
		/// </summary>
		public abstract bool Evaluate(Func<ConditionalCall, bool> evaluateCall);

		/// <summary>
		/// A deep copy, so the copy can be changed without touching the data it came from.
		/// </summary>
		public abstract ExpressionComponent Clone();
	}
}
