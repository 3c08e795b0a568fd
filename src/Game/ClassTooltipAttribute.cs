using System;

namespace Game
{
	/// <summary>
	/// Describes what a component does; the editor shows the text as the component's tooltip.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, Inherited = false)]
	public class ClassTooltipAttribute : Attribute
	{
		public readonly string Tooltip;

		public ClassTooltipAttribute(string tooltip)
		{
			Tooltip = tooltip;
		}
	}
}
