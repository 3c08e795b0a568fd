namespace Game
{
	/// <summary>
	/// Why a ship cannot sail or turn this turn; None when it can.
	/// </summary>
	public enum ShipCannotMoveReason
	{
		None,
		SailsDestroyed,
		NoHelmsman,
		NoDeckhand,
	}
}
