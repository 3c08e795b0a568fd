namespace Game
{
	/// <summary>
	/// Why a ship's cannons cannot fire this turn; None when they can.
	/// </summary>
	public enum CannonNotReadyReason
	{
		None,
		Reloading,
		NoCannoneer,
		InsufficientAmmo,
	}
}
