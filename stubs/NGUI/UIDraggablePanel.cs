// Stand-in for the NGUI UI toolkit: UIDraggablePanel, the scrollable panel. Dragging moves its
// contents (no input device here); ResetPosition scrolls them back to where they started.

using UnityEngine;

public class UIDraggablePanel : MonoBehaviour
{
	Vector3 mStartPosition;
	bool mHasStart = false;

	void Awake()
	{
		mStartPosition = transform.localPosition;
		mHasStart = true;
	}

	public void ResetPosition()
	{
		if (mHasStart) transform.localPosition = mStartPosition;
	}
}
