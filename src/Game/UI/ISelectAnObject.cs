using Onyx;

namespace Game.UI
{
	/// <summary>
	/// A UI object that holds a selected object of type T. Widgets below it in the hierarchy find it
	/// with UIWindowManager.FindParentISelectAnObject and refresh when OnSelectedObjectChanged fires.
	/// </summary>
	public interface ISelectAnObject<T>
	{
		T SelectedObject { get; }

		OnyxEvent OnSelectedObjectChanged { get; }
	}
}
