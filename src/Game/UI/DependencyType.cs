namespace Game.UI
{
	/// <summary>
	/// What about a layout another one can depend on. Each value is one bit of
	/// DependencyTypeFlags (1 &lt;&lt; value); COUNT ends the list.
	/// </summary>
	public enum DependencyType
	{
		Position,
		Size,
		COUNT,
	}
}
