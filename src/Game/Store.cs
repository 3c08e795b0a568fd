using System;
using UnityEngine;
using Onyx;

namespace Game
{
	/// <summary>
	/// The goods a vendor sells. Prices follow the rates of the Vendor on the same object: the
	/// buy multiplier is what the store pays for the player's items, the sell multiplier what it
	/// charges for its own.
	/// </summary>
	[Serializable]
	[RequireComponent(typeof(Vendor))]
	public class Store : BaseInventory
	{
		public static new readonly Guid TypeID = new Guid("a7c2e918-5f3b-4d60-b1a4-8e0d6c29f517");

		public override Guid GetTypeID()
		{
			return TypeID;
		}

		public override OnyxInt GetMaxItems()
		{
			return OnyxInt.PositiveInfinity;
		}

		public Vendor Vendor
		{
			get { return GetComponent<Vendor>(); }
		}

		public float GetBuyMultiplier()
		{
			Vendor vendor = Vendor;
			return vendor != null ? vendor.GetRates().BuyMultiplier : 0f;
		}

		public float GetSellMultiplier()
		{
			Vendor vendor = Vendor;
			return vendor != null ? vendor.GetRates().SellMultiplier : 0f;
		}
	}
}
