using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Onyx;

namespace Game.GameData
{
	/// <summary>
	/// An audio event that an ability or animation plays at one of its moments.
	/// </summary>
	public class DelayedSoundEvent : GameDataStructure
	{
		public DelayedSoundEvent()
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
