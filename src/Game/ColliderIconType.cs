namespace Game
{
	/// <summary>
	/// The icon shown over a usable object's collider; None shows no icon.
	/// </summary>
	public enum ColliderIconType
	{
		None,
		Interact,
		Loot,
		Door,
		Transition,
	}
}
