/*
 * Pairs an AI action node with a data component, whose type name prefixes the node's string form.
 */
using Game;
using OEIFormats.FlowCharts.AI;

namespace Onyx
{
	public class AIActionData : AIActionNode
	{
		public GameDataComponent Component;

		public override string ToString()
		{
			if(Component != null)
				return Component.GetType().ToString() + " " + base.ToString();

			return base.ToString();
		}
	}
}
