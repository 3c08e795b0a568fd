namespace Game.UI
{
	/// <summary>
	/// A widget that reads its content from a selector above it; FindParent looks the selector up
	/// again (after the widget was moved under another parent).
	/// </summary>
	public interface IParentDependentBehaviour
	{
		void FindParent();
	}
}
