// Stand-in for the maker's data-format library (OEIFormats.FlowCharts): a list of components joined
// by their operators. And binds tighter than Or; an expression with no components passes.
using System;
using System.Collections.Generic;
using System.Text;

namespace OEIFormats.FlowCharts
{
	[Serializable]
	public class ConditionalExpression : ExpressionComponent
	{
		public List<ExpressionComponent> Components { get; set; } = new List<ExpressionComponent>();

		/// <summary>
		/// Components are grouped into runs joined by And; the expression passes when any run
		/// passes. Evaluation stops early: a run is not evaluated further once one of its terms
		/// fails, and nothing is evaluated once a run has passed. Null components are skipped.
		/// </summary>
		public override bool Evaluate(Func<ConditionalCall, bool> evaluateCall)
		{
			bool run = true;
			bool first = true;
			for (int i = 0; i < Components.Count; ++i)
			{
				ExpressionComponent component = Components[i];
				if (component == null)
				{
					continue;
				}

				if (!first && component.Operator == LogicalOperator.Or)
				{
					if (run)
					{
						return true;
					}
					run = true;
				}
				first = false;

				if (run)
				{
					run = component.Evaluate(evaluateCall);
				}
			}
			return run;
		}

		public override ExpressionComponent Clone()
		{
			ConditionalExpression copy = new ConditionalExpression();
			copy.Operator = Operator;
			for (int i = 0; i < Components.Count; ++i)
			{
				copy.Components.Add(Components[i] != null ? Components[i].Clone() : null);
			}
			return copy;
		}

		/// <summary>
		/// True if any call in this expression or a nested one has the given signature.
		/// </summary>
		public bool ContainsCall(string signature)
		{
			for (int i = 0; i < Components.Count; ++i)
			{
				ConditionalCall call = Components[i] as ConditionalCall;
				if (call != null && call.Data != null && call.Data.FullName == signature)
				{
					return true;
				}

				ConditionalExpression expression = Components[i] as ConditionalExpression;
				if (expression != null && expression.ContainsCall(signature))
				{
					return true;
				}
			}
			return false;
		}

		public override string ToString()
		{
			StringBuilder builder = new StringBuilder();
			builder.Append('(');
			for (int i = 0; i < Components.Count; ++i)
			{
				if (i > 0)
				{
					builder.Append(Components[i] != null && Components[i].Operator == LogicalOperator.Or ? " OR " : " AND ");
				}
				builder.Append(Components[i] != null ? Components[i].ToString() : "(null)");
			}
			builder.Append(')');
			return builder.ToString();
		}
	}
}
