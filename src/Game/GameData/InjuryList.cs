/*
 * Consumes a JSON object without storing any of it: each property value is passed to
 * DiscardNextBlock, and Parse returns at the first EndObject.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Onyx;

namespace Game.GameData
{
	/// <summary>
	/// The injuries one damage type can inflict.
	/// </summary>
	public class InjuryList : GameDataStructure
	{
		public InjuryList()
		{
		}


		public override void Parse(JsonTextReader jsonReader)
		{
			while (jsonReader.Read())
			{
				if (jsonReader.TokenType == JsonToken.PropertyName)
				{
					string propertyName = jsonReader.Value as string;
					JsonUtilities.DiscardNextBlock(jsonReader);
				}
				else if (jsonReader.TokenType == JsonToken.EndObject)
				{
					return;
				}
			}
		}
	}
}
