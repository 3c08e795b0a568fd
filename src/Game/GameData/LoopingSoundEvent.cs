/*
 * Reads only the AudioEvent string from its JSON object, discarding other keys and returning at
 * the first EndObject; AudioEvent stays null when the key is absent or its value is a JSON null.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Onyx;

namespace Game.GameData
{
	/// <summary>
	/// A sound event that loops until it is stopped.
	/// </summary>
	public class LoopingSoundEvent : GameDataStructure
	{
		public LoopingSoundEvent()
		{
		}

		public string AudioEvent { get; private set; }

		public override void Parse(JsonTextReader jsonReader)
		{
			while (jsonReader.Read())
			{
				if (jsonReader.TokenType == JsonToken.PropertyName)
				{
					string propertyName = jsonReader.Value as string;
					if (propertyName.Equals("AudioEvent"))
					{
						AudioEvent = jsonReader.ReadAsString();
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
