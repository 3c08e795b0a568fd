/*
 * Pairs a ship attribute with an integer score. Parse reads the attribute name into the
 * ShipAttributeType enum and the score as an int, and skips any other key.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Onyx;

namespace Game.GameData
{
	/// <summary>
	/// The base score of a ship in one attribute.
	/// </summary>
	public class ShipAttributeValue : GameDataStructure
	{
		public ShipAttributeValue()
		{
		}

		public ShipAttributeType Attribute { get; private set; }
		public int Value { get; private set; }

		public override void Parse(JsonTextReader jsonReader)
		{
			while (jsonReader.Read())
			{
				if (jsonReader.TokenType == JsonToken.PropertyName)
				{
					string propertyName = jsonReader.Value as string;
					if (propertyName.Equals("Attribute"))
					{
						Attribute = (ShipAttributeType)Enum.Parse(typeof(ShipAttributeType), jsonReader.ReadAsString());
					}
					else if (propertyName.Equals("Value"))
					{
						// ReadAsInt32 returns a nullable int, so a JSON null here makes .Value
						// throw; a value of 3 is stored as 3.
						Value = jsonReader.ReadAsInt32().Value;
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
