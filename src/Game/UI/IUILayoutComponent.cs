namespace Game.UI
{
	/// <summary>
	/// A widget that lays itself or its children out. The layout manager calls Reposition on the
	/// dirty layouts once a frame, shallowest first; the dependency graph lives in the layout data.
	/// </summary>
	public interface IUILayoutComponent
	{
		bool IsLayout { get; }

		UILayoutData GetUILayoutData();

		void Reposition();
	}
}
