/*
 * Reads, from JSON, one damage type and the weight an ammunition hit puts on it.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Onyx;

namespace Game.GameData
{
	/// <summary>
	/// The damage one hit of an ammunition does to one damage type.
	/// </summary>
	public class ShipDuelDamageTypeWeight : GameDataStructure
	{
		public ShipDuelDamageTypeWeight()
		{
		}

		public ShipDuelDamageType DamageType { get; private set; }
		public int Weight { get; private set; }

		public override void Parse(JsonTextReader jsonReader)
		{
			// Reads until the object's closing token; a property it does not know goes to
			// DiscardNextBlock instead of being walked token by token here.
			while (jsonReader.Read())
			{
				if (jsonReader.TokenType == JsonToken.PropertyName)
				{
					string propertyName = jsonReader.Value as string;
					if (propertyName.Equals("DamageType"))
					{
						// Enum.Parse matches names case-sensitively and throws on a name the enum
						// lacks.
						DamageType = (ShipDuelDamageType)Enum.Parse(typeof(ShipDuelDamageType), jsonReader.ReadAsString());
					}
					else if (propertyName.Equals("Weight"))
					{
						// A null Weight throws, because Value is read from an empty nullable.
						Weight = jsonReader.ReadAsInt32().Value;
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
