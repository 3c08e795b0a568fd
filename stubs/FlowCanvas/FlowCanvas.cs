// Stand-in for the FlowCanvas visual-scripting library: src/ names only its namespace FlowCanvas (in a
// `using` line) and uses none of its types (FlowChartPlayer, used beside it, is the game's own), so
// this file only holds that namespace.

namespace FlowCanvas
{
	internal static class NamespaceHolder
	{
	}
}
