using System;
using System.IO;
using System.Text;
using UnityEngine;
using Newtonsoft.Json;
using Game.GameData;
using Onyx;

namespace Game
{
	/// <summary>
	/// A character who trades: the money it has to pay the player with and the price rates it
	/// trades (and lets inn rooms) at.
	/// </summary>
	public class Vendor : OnyxBehavior, IDisplayName, IPersistentData, IPersistentDataJson
	{
		public static readonly Guid TypeID = new Guid("5e9c1d84-3a27-4b6f-90d5-c8e2f4a17b39");
		public const int SaveVersion = 1;

		[Tooltip("The money the vendor starts with.")]
		public int StartingMoney = 0;

		[Tooltip("The ID of the price rates this vendor trades at.")]
		public string RatesID = string.Empty;

		[Tooltip("The ID of the vendor record: how the vendor shows in the store window.")]
		public string GameDataID = string.Empty;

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

		/// <summary>
		/// The vendor's record; the empty record when none is set.
		/// </summary>
		public VendorGameData GameData
		{
			get
			{
				VendorGameData data = null;
				if (!string.IsNullOrEmpty(GameDataID))
				{
					data = ResourceManager.GetGameDataObject<VendorGameData>(new Guid(GameDataID));
				}
				return data ?? VendorGameData.Empty;
			}
		}

		/// <summary>
		/// The line shown on the items this vendor keeps locked; empty when the record has none.
		/// </summary>
		public string GetLockedDescriptionText()
		{
			VendorGameData data = GameData;
			return data.LockedDescription < 0 ? string.Empty : data.GetLockedDescription();
		}

		public string GetName(Gender gender)
		{
			return CharacterStatsUtility.Name(gameObject);
		}
	
		#region IPersistentData
		public virtual Guid GetTypeID()
		{
			return TypeID;
		}

		public virtual int GetSaveVersion()
		{
			return SaveVersion;
		}

		public virtual void PreSave() { }

		public virtual void PostLoad() { }

		public virtual bool ShouldSave() { return true; }

		public virtual void Save(BinaryWriter writer)
		{
			PersistentUtils.WriteInt(writer, m_money.GetSaveVersion());
			m_money.PreSave();
			m_money.Save(writer);
		}

		public virtual void SaveJson(StringBuilder writer)
		{
			m_money.PreSave();
			m_money.SaveJson(writer);
		}

		public virtual void Load(BinaryReader reader, int version)
		{
			switch (version)
			{
				case SaveVersion:
					int moneyVersion = PersistentUtils.ReadInt(reader);
					m_money.Load(reader, moneyVersion);
					break;
				default:
					throw new Exception("Invalid version number " + version + " passed into Vendor.");
			}
		}

		public virtual void LoadJson(JsonTextReader jsonReader)
		{
		}
		#endregion
	}
}
