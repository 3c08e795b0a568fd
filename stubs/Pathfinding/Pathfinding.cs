// Stand-in for the A* Pathfinding library: src/ names only its namespace Pathfinding (in a `using`
// line) and uses none of its types, so this file only holds that namespace.

namespace Pathfinding
{
	internal static class NamespaceHolder
	{
	}
}
