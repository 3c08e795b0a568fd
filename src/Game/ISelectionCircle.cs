namespace Game
{
	/// <summary>
	/// Something shown with a selection circle on the ground; the circle's radius is also the
	/// reach of its body for attack ranges and spacing.
	/// </summary>
	public interface ISelectionCircle
	{
		float Radius { get; }
	}
}
