namespace Game
{
	/// <summary>
	/// The reload state of a ship's cannons, as the duel screens show it.
	/// </summary>
	public interface IShipStatus
	{
		bool IsCannonLoaded(ShipUpgradeSlotKey slot, ShipDuelTurnKey currentTurn);

		int GetCannonRemainingReloadTurns(ShipUpgradeSlotKey slot, ShipDuelTurnKey currentTurn);
	}
}
