using System.Collections.Generic;
using OEIFormats.FlowCharts;

namespace Onyx
{
	/// <summary>
	/// Decision tree node under an action that says which targets the action may take: its
	/// component holds the targeting filter, its conditionals test each candidate and its
	/// preference scripts rank the ones that pass.
	/// </summary>
	public class AITargetingData : FlowChartNode
	{
		public GameDataComponent Component;

		public List<ScriptCall> TargetingPreferences = new List<ScriptCall>();

		public override string ToString()
		{
			if (Component != null)
				return Component.GetType().ToString() + " " + base.ToString();

			return base.ToString();
		}
	}
}
