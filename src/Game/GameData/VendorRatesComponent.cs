/*
 * Holds a vendor's buy, sell and inn price multipliers, read from JSON by Parse. Empty is a shared
 * instance that is created on first read.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Onyx;

namespace Game.GameData
{
	/// <summary>
	/// The price multipliers of a vendor.
	/// </summary>
	public class VendorRatesComponent : GameDataComponent
	{
		private static VendorRatesComponent s_empty;

		public static VendorRatesComponent Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new VendorRatesComponent();
					s_empty.InitEmptyComponent();
				}
				return s_empty;
			}
		}

		public float BuyMultiplier { get; private set; }
		public float SellMultiplier { get; private set; }
		public float InnMultiplier { get; private set; }

		public override void Parse(JsonTextReader jsonReader)
		{
			// No value is reset before reading, so a property missing from the JSON keeps its
			// previous value, which is 0 on a new instance.
			while (jsonReader.Read())
			{
				if (jsonReader.TokenType == JsonToken.PropertyName)
				{
					string propertyName = jsonReader.Value as string;
					if (propertyName.Equals("BuyMultiplier"))
					{
						// Each multiplier is read as a decimal and narrowed to float; a JSON null
						// makes .Value throw InvalidOperationException.
						BuyMultiplier = (float)jsonReader.ReadAsDecimal().Value;
					}
					else if (propertyName.Equals("SellMultiplier"))
					{
						SellMultiplier = (float)jsonReader.ReadAsDecimal().Value;
					}
					else if (propertyName.Equals("InnMultiplier"))
					{
						InnMultiplier = (float)jsonReader.ReadAsDecimal().Value;
					}
					else
					{
						JsonUtilities.DiscardNextBlock(jsonReader);
					}
				}
				else if (jsonReader.TokenType == JsonToken.EndObject)
				{
					return;
				}
			}
		}
	}
}
