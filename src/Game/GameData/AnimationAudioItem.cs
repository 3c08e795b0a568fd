/*
 * Reads one pairing of an animation event name and the audio event name posted for it. Both are
 * plain strings. Keys missing from the JSON leave them null on a new item, and any other key is
 * skipped.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Onyx;

namespace Game.GameData
{
	/// <summary>
	/// The sound an animation event plays: the event's name and the audio event posted for it.
	/// </summary>
	public class AnimationAudioItem : GameDataStructure
	{
		public AnimationAudioItem()
		{
		}

		public string AnimationEvent { get; private set; }
		public string AnimationAudioEvent { get; private set; }

		public override void Parse(JsonTextReader jsonReader)
		{
			while (jsonReader.Read())
			{
				if (jsonReader.TokenType == JsonToken.PropertyName)
				{
					string propertyName = jsonReader.Value as string;
					if (propertyName.Equals("AnimationEvent"))
					{
						// ReadAsString returns null for a JSON null, so the name can be null even
						// when the key is present.
						AnimationEvent = jsonReader.ReadAsString();
					}
					else if (propertyName.Equals("AnimationAudioEvent"))
					{
						AnimationAudioEvent = jsonReader.ReadAsString();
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
