/*
 * Reads one JSON object into a sound bank name: Parse walks the tokens, stores the SoundBank
 * value, hands every other property to JsonUtilities.DiscardNextBlock, and returns at the object's
 * closing brace.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Onyx;

namespace Game.GameData
{
	/// <summary>
	/// A sound bank an audio scene loads.
	/// </summary>
	public class SoundBankItem : GameDataStructure
	{
		public SoundBankItem()
		{
		}

		public string SoundBank { get; private set; }

		public override void Parse(JsonTextReader jsonReader)
		{
			while (jsonReader.Read())
			{
				if (jsonReader.TokenType == JsonToken.PropertyName)
				{
					string propertyName = jsonReader.Value as string;
					if (propertyName.Equals("SoundBank"))
					{
						// Stays null when the object has no SoundBank property.
						SoundBank = jsonReader.ReadAsString();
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
