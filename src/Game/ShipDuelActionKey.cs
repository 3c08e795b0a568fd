using Game.GameData;

namespace Game
{
	/// <summary>
	/// One action a ship can take on its turn; for FireCannons, the ammunition loaded (null for
	/// the standard shot).
	/// </summary>
	public struct ShipDuelActionKey
	{
		public ShipDuelActionType ActionType;
		public ShipDuelAmmoTypeGameData AmmoType;

		public ShipDuelActionKey(ShipDuelActionType actionType) : this(actionType, null)
		{
		}

		public ShipDuelActionKey(ShipDuelActionType actionType, ShipDuelAmmoTypeGameData ammoType)
		{
			ActionType = actionType;
			AmmoType = ammoType;
		}

		public override string ToString()
		{
			return AmmoType != null ? ActionType + " (" + AmmoType.DebugName + ")" : ActionType.ToString();
		}
	}
}
