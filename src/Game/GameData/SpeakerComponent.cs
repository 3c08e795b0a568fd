/*
 * Parses a speaker's gender and chatter file ID from one JSON object and offers a shared Empty
 * instance for records that lack this component; Parse stops at the object's closing brace.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Onyx;

namespace Game.GameData
{
	/// <summary>
	/// Gender, friendliness and chatter file of a speaker.
	/// </summary>
	public class SpeakerComponent : GameDataComponent
	{
		private static SpeakerComponent s_empty;

		/// <summary>
		/// Built on first access and then returned as that same instance to every caller.
		/// </summary>
		public static SpeakerComponent Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new SpeakerComponent();
					s_empty.InitEmptyComponent();
				}
				return s_empty;
			}
		}

		public Gender Gender { get; private set; }
		public Guid ChatterFile { get; private set; }

		public override void Parse(JsonTextReader jsonReader)
		{
			while (jsonReader.Read())
			{
				if (jsonReader.TokenType == JsonToken.PropertyName)
				{
					string propertyName = jsonReader.Value as string;
					if (propertyName.Equals("Gender"))
					{
						// Enum.Parse matches the name case-sensitively and throws on a name the
						// enum lacks.
						Gender = (Gender)Enum.Parse(typeof(Gender), jsonReader.ReadAsString());
					}
					else if (propertyName.Equals("ChatterFile"))
					{
						// The Guid constructor throws on text that is not a GUID, so a malformed
						// chatter file ID ends Parse with that exception.
						ChatterFile = new Guid(jsonReader.ReadAsString());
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
