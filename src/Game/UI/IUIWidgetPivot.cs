namespace Game.UI
{
	/// <summary>
	/// The point of a widget that its position refers to.
	/// </summary>
	public enum IUIWidgetPivot
	{
		TopLeft,
		Top,
		TopRight,
		Left,
		Center,
		Right,
		BottomLeft,
		Bottom,
		BottomRight
	}
}
