using Onyx;
using OEIFormats.FlowCharts;

namespace Game
{
	/// <summary>
	/// Shows its object only while a condition holds; the check runs when the scene is set up
	/// (and whenever RunEnabledCheck is called).
	/// </summary>
	public class ConditionalToggle : OnyxBehavior
	{
		public ConditionalExpression Conditional;

		public void RunEnabledCheck()
		{
			bool enabled = Conditional == null || ScriptManager.EvaluateExpression(Conditional, gameObject);
			gameObject.SetActive(enabled);
		}
	}
}
