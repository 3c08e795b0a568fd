/*
 * Parses one JSON object and keeps nothing: each property value goes to DiscardNextBlock, and
 * Parse returns at the first EndObject.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Onyx;

namespace Game.GameData
{
	/// <summary>
	/// One inventory sound entry.
	/// </summary>
	public class InventoryAudioItem : GameDataStructure
	{
		public InventoryAudioItem()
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
