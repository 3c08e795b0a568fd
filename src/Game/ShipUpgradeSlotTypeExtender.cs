using Game.GameData;

namespace Game
{
	public static class ShipUpgradeSlotTypeExtender
	{
		/// <summary>
		/// The kind of upgrade the slot takes; the four cannon slots all take Cannons.
		/// </summary>
		public static ShipUpgradeType GetUpgradeType(this ShipUpgradeSlotType slotType)
		{
			switch (slotType)
			{
				case ShipUpgradeSlotType.Hull:
					return ShipUpgradeType.Hull;
				case ShipUpgradeSlotType.Sails:
					return ShipUpgradeType.Sails;
				case ShipUpgradeSlotType.Flag:
					return ShipUpgradeType.Flag;
				default:
					return ShipUpgradeType.Cannons;
			}
		}
	}
}
