using UnityEngine;

namespace Game.UI
{
	/// <summary>
	/// A region of the UI that anchors and stretches can target: its bounds in local space.
	/// </summary>
	public interface IUIContainer
	{
		Bounds GetBounds();
	}
}
