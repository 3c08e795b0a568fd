// Stand-in for the NGUI UI toolkit: UIRoot, the top of a UI hierarchy. It keeps the height in
// virtual pixels that the UI is laid out for; the screen is scaled to it.

using UnityEngine;

public class UIRoot : MonoBehaviour
{
	/// <summary>
	/// The height the UI is designed for.
	/// </summary>
	public int manualHeight = 720;

	/// <summary>
	/// The height the UI is laid out at now (the design height).
	/// </summary>
	public int activeHeight
	{
		get { return manualHeight; }
	}
}
