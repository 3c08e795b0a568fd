// Stand-in for the NGUI UI toolkit: UIStretch, which scales its widget to the screen or to a
// container widget (relativeSize of it, plus a pixel border).

using UnityEngine;

public class UIStretch : MonoBehaviour
{
	public enum Style
	{
		None,
		Horizontal,
		Vertical,
		Both,
	}

	public UIWidget widgetContainer;
	public Style style = Style.None;
	public Vector2 relativeSize = Vector2.one;
	public Vector2 borderPadding = Vector2.zero;

	void Update()
	{
		if (style == Style.None) return;

		Vector2 size;
		if (widgetContainer != null && transform.parent != null)
		{
			Bounds b = NGUIMath.CalculateRelativeWidgetBounds(transform.parent, widgetContainer.transform);
			size = new Vector2(b.size.x, b.size.y);
		}
		else
		{
			size = new Vector2(Screen.width, Screen.height);
		}

		Vector3 scale = transform.localScale;
		if (style == Style.Horizontal || style == Style.Both) scale.x = size.x * relativeSize.x - borderPadding.x;
		if (style == Style.Vertical || style == Style.Both) scale.y = size.y * relativeSize.y - borderPadding.y;
		transform.localScale = scale;
	}
}
