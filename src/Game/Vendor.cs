using System;
using UnityEngine;
using Game.GameData;
using Onyx;

namespace Game
{
	/// <summary>
	/// A character who trades: the money it has to pay the player with and the price rates it
	/// trades (and lets inn rooms) at.
	/// </summary>
	public class Vendor : OnyxBehavior, IDisplayName
	{
		[Tooltip("The money the vendor starts with.")]
		public int StartingMoney = 0;

		[Tooltip("The ID of the price rates this vendor trades at.")]
		public string RatesID = string.Empty;

		[NonSerialized]
		private OnyxInt m_money;

		public OnyxInt Money
		{
			get { return m_money; }
			set { m_money = value; }
		}

		protected override void InitializeDefaultValues()
		{
			base.InitializeDefaultValues();
			m_money = StartingMoney;
		}

		/// <summary>
		/// The vendor's price rates; the empty rates when none are set.
		/// </summary>
		public VendorRatesGameData GetRates()
		{
			VendorRatesGameData rates = null;
			if (!string.IsNullOrEmpty(RatesID))
			{
				rates = ResourceManager.GetGameDataObject<VendorRatesGameData>(new Guid(RatesID));
			}
			return rates ?? VendorRatesGameData.Empty;
		}

		public string GetName(Gender gender)
		{
			return CharacterStatsUtility.Name(gameObject);
		}
	}
}
