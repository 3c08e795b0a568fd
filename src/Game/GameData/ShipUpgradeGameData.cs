using System;
using System.Collections.Generic;
using Onyx;

namespace Game.GameData
{
	/// <summary>
	/// An item that can be fitted to a ship, and the slot it goes in.
	/// </summary>
	public class ShipUpgradeGameData : ItemGameData
	{
		public const string DataTypeID = "0a63dcac-2062-4f67-b342-7bc3a4039bc0";
		public const string BundleName = "ships";

		private static ShipUpgradeGameData s_empty;

		public static ShipUpgradeGameData Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new ShipUpgradeGameData();
					s_empty.InitEmptyGameDataObject();
				}
				return s_empty;
			}
		}

		public ShipUpgradeComponent ShipUpgradeComponent { get; private set; }

		public ShipUpgradeSlotType SlotType { get { return ShipUpgradeComponent.SlotType; } }

		/// <summary>
		/// A missing component falls back to its Empty, so the pass-throughs never read null.
		/// </summary>
		public override void AssignComponentLinks()
		{
			base.AssignComponentLinks();

			ShipUpgradeComponent = GetComponent(typeof(ShipUpgradeComponent)) as ShipUpgradeComponent;
			if (ShipUpgradeComponent == null)
			{
				ShipUpgradeComponent = Game.GameData.ShipUpgradeComponent.Empty;
			}
		}
	}
}
