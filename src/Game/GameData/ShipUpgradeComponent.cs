/*
 * Holds which upgrade slot an item fits, read from JSON by enum name, with a shared Empty instance
 * for items that lack it.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Onyx;

namespace Game.GameData
{
	/// <summary>
	/// The slot a ship upgrade goes in.
	/// </summary>
	public class ShipUpgradeComponent : GameDataComponent
	{
		private static ShipUpgradeComponent s_empty;

		public static ShipUpgradeComponent Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new ShipUpgradeComponent();
					s_empty.InitEmptyComponent();
				}
				return s_empty;
			}
		}

		/// <summary>
		/// Keeps its earlier value when the JSON has no SlotType key.
		/// </summary>
		public ShipUpgradeSlotType SlotType { get; private set; }

		public override void Parse(JsonTextReader jsonReader)
		{
			while (jsonReader.Read())
			{
				if (jsonReader.TokenType == JsonToken.PropertyName)
				{
					string propertyName = jsonReader.Value as string;
					if (propertyName.Equals("SlotType"))
					{
						// Enum.Parse is case-sensitive and throws on a slot name the enum does not
						// have.
						SlotType = (ShipUpgradeSlotType)Enum.Parse(typeof(ShipUpgradeSlotType), jsonReader.ReadAsString());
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
