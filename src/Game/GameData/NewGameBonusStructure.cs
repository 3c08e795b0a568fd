/*
 * Reads one new game bonus from JSON: Parse walks the reader's tokens, keeps the Cost and
 * SpriteIcon properties and stops at the closing EndObject.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Onyx;

namespace Game.GameData
{
	/// <summary>
	/// One new game bonus: its cost in bonus points and its icon.
	/// </summary>
	public class NewGameBonusStructure : GameDataStructure
	{
		public NewGameBonusStructure()
		{
		}

		public int Cost { get; private set; }
		public string SpriteIcon { get; private set; }

		public override void Parse(JsonTextReader jsonReader)
		{
			while (jsonReader.Read())
			{
				if (jsonReader.TokenType == JsonToken.PropertyName)
				{
					string propertyName = jsonReader.Value as string;
					if (propertyName.Equals("Cost"))
					{
						// A missing Cost leaves 0, and a missing SpriteIcon leaves null; a JSON
						// null here makes .Value throw InvalidOperationException.
						Cost = jsonReader.ReadAsInt32().Value;
					}
					else if (propertyName.Equals("SpriteIcon"))
					{
						SpriteIcon = jsonReader.ReadAsString();
					}
					else
					{
						JsonUtilities.DiscardNextBlock(jsonReader);
					}
				}
				else if (jsonReader.TokenType == JsonToken.EndObject)
				{
					// Returning at the first EndObject leaves the reader on this object's closing
					// token for the caller.
					return;
				}
			}
		}
	}
}
