/*
 * Holds one number, SailorTales, read from a JSON object. Any other property is skipped, and the
 * parse returns at the object's closing token.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Onyx;

namespace Game.GameData
{
	/// <summary>
	/// The sailor tales a crew member needs for the next trait rank.
	/// </summary>
	public class ShipCrewLevelUpThreshold : GameDataStructure
	{
		public ShipCrewLevelUpThreshold()
		{
		}

		public int SailorTales { get; private set; }

		public override void Parse(JsonTextReader jsonReader)
		{
			while (jsonReader.Read())
			{
				if (jsonReader.TokenType == JsonToken.PropertyName)
				{
					string propertyName = jsonReader.Value as string;
					if (propertyName.Equals("SailorTales"))
					{
						// A JSON null here throws through .Value; an entry without the property
						// keeps 0.
						SailorTales = jsonReader.ReadAsInt32().Value;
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
