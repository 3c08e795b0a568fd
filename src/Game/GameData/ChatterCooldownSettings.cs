/*
 * Reads chatter voice-over limits for one event from a JSON object: the event type, its cooldown,
 * how many voice-overs may play at once and the PlayIfOffScreen flag. Unknown properties are
 * skipped, and parsing stops at the object's closing brace.
 */
using System;
using Onyx;
using Newtonsoft.Json;

namespace Game.GameData
{
	public class ChatterCooldownSettings : GameDataStructure
	{
		public ChatterCooldownSettings() { }

		public ChatterEventType ChatterEvent { get; private set; }
		public float Cooldown { get; private set; }
		public int MaxSimultaneousVO { get; private set; }
		public bool PlayIfOffScreen { get; private set; }
		
		public override void Parse(JsonTextReader jsonReader)
		{
			while (jsonReader.Read())
			{
				if (jsonReader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
				{
					var propertyName = jsonReader.Value as string;
					if (propertyName.Equals("ChatterEvent"))
					{
						ChatterEvent = (ChatterEventType)Enum.Parse(typeof(ChatterEventType), jsonReader.ReadAsString());
					}
					else if (propertyName.Equals("Cooldown"))
					{
						Cooldown = (float)jsonReader.ReadAsDecimal();
					}
					else if (propertyName.Equals("MaxSimultaneousVO"))
					{
						// Casting int? to int throws InvalidOperationException when the value is
						// JSON null.
						MaxSimultaneousVO = (int)jsonReader.ReadAsInt32();
					}
					else if (propertyName.Equals("PlayIfOffScreen"))
					{
						// The value goes through ReadAsString, then bool.Parse. bool.Parse accepts
						// "true" or "false" in any letter case and throws FormatException
						// otherwise.
						PlayIfOffScreen = bool.Parse(jsonReader.ReadAsString());
					}
					else
					{
						JsonUtilities.DiscardNextBlock(jsonReader);
					}
				}

				else if (jsonReader.TokenType == Newtonsoft.Json.JsonToken.EndObject)
				{
					break;
				}
			}
		}
	}
}
