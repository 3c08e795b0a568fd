using System;
using System.Collections.Generic;
using Onyx;

namespace Game.GameData
{
	/// <summary>
	/// The price multipliers of a vendor.
	/// </summary>
	public class VendorRatesGameData : GameDataObject
	{
		private static VendorRatesGameData s_empty;

		public static VendorRatesGameData Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new VendorRatesGameData();
					s_empty.InitEmptyGameDataObject();
				}
				return s_empty;
			}
		}

		public VendorRatesComponent VendorRatesComponent { get; private set; }

		public float BuyMultiplier { get { return VendorRatesComponent.BuyMultiplier; } }
		public float SellMultiplier { get { return VendorRatesComponent.SellMultiplier; } }
		public float InnMultiplier { get { return VendorRatesComponent.InnMultiplier; } }

		/// <summary>
		/// A missing component falls back to its Empty, so the pass-throughs never read null.
		/// </summary>
		public override void AssignComponentLinks()
		{
			base.AssignComponentLinks();

			VendorRatesComponent = GetComponent(typeof(VendorRatesComponent)) as VendorRatesComponent;
			if (VendorRatesComponent == null)
			{
				VendorRatesComponent = Game.GameData.VendorRatesComponent.Empty;
			}
		}
	}
}
