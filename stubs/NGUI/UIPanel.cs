// Stand-in for the NGUI UI toolkit: UIPanel, the container that groups widgets and fades them with
// its alpha. Drawing is the renderer's and stays plain.

using UnityEngine;

public class UIPanel : MonoBehaviour
{
	[SerializeField] float mAlpha = 1f;

	public float alpha { get { return mAlpha; } set { mAlpha = Mathf.Clamp01(value); } }

	/// <summary>
	/// Sets the alpha of this panel and of every panel below it.
	/// </summary>
	public void SetAlphaRecursive(float val, bool rebuildList)
	{
		UIPanel[] panels = GetComponentsInChildren<UIPanel>(true);
		for (int i = 0; i < panels.Length; ++i)
		{
			panels[i].alpha = val;
		}
	}

	/// <summary>
	/// Rebuilds the panel's draw calls; drawing is the renderer's, so there is nothing to rebuild here.
	/// </summary>
	public void Refresh()
	{
	}
}
