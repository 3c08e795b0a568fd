using System.Collections.Generic;
using Game.GameData;

namespace Game
{
	/// <summary>
	/// A ship upgrade (hull, sails, a cannon battery, a flag) as an item: it sits in the upgrade
	/// inventory or in a slot of the ship.
	/// </summary>
	public class ShipUpgradeItem : Item
	{
		public ShipUpgradeItem()
		{
		}

		public ShipUpgradeGameData ShipUpgradeData
		{
			get { return ItemData as ShipUpgradeGameData; }
		}

		/// <summary>
		/// The ammunition this upgrade fires when the given one is asked for: the asked-for ammunition,
		/// or the first standard ammunition when none is given.
		/// </summary>
		public ShipDuelAmmoTypeGameData ValidateAmmoType(ShipDuelAmmoTypeGameData ammoType)
		{
			if (ammoType != null)
			{
				return ammoType;
			}
			foreach (ShipDuelAmmoTypeGameData standard in ShipDuelManager.StandardAmmoTypes)
			{
				return standard;
			}
			return null;
		}
	}
}
