/*
 * Reads one AI animation audio entry: its event type and two delayed sound events parsed as nested
 * structures. Keys missing from the JSON leave the matching property at its current value, which
 * on a new item is the zero enum value or null.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Onyx;

namespace Game.GameData
{
	/// <summary>
	/// The sounds of one AI animation moment: the one played as it starts and the one played as it ends.
	/// </summary>
	public class AnimationAIAudioItem : GameDataStructure
	{
		public AnimationAIAudioItem()
		{
		}

		public AnimationAIAudioEventType AnimationAIAudioEventType { get; private set; }
		public DelayedSoundEvent EnterAudioEvent { get; private set; }
		public DelayedSoundEvent ExitAudioEvent { get; private set; }

		public override void Parse(JsonTextReader jsonReader)
		{
			while (jsonReader.Read())
			{
				if (jsonReader.TokenType == JsonToken.PropertyName)
				{
					string propertyName = jsonReader.Value as string;
					if (propertyName.Equals("AnimationAIAudioEventType"))
					{
						// Enum.Parse is case-sensitive and throws on an unknown name.
						AnimationAIAudioEventType = (AnimationAIAudioEventType)Enum.Parse(typeof(AnimationAIAudioEventType), jsonReader.ReadAsString());
					}
					else if (propertyName.Equals("EnterAudioEvent"))
					{
						// A new event object is made for each key and handed to
						// GameDataStructure.Parse to be filled from the nested value. Without the
						// key, the property stays null.
						EnterAudioEvent = new DelayedSoundEvent();
						GameDataStructure.Parse(jsonReader, EnterAudioEvent);
					}
					else if (propertyName.Equals("ExitAudioEvent"))
					{
						ExitAudioEvent = new DelayedSoundEvent();
						GameDataStructure.Parse(jsonReader, ExitAudioEvent);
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
