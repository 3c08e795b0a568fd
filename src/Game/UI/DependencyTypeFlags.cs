using System;

namespace Game.UI
{
	/// <summary>
	/// A set of DependencyType values, one bit each.
	/// </summary>
	[Flags]
	public enum DependencyTypeFlags
	{
		None = 0,
		Position = 1 << (int)DependencyType.Position,
		Size = 1 << (int)DependencyType.Size,
	}
}
