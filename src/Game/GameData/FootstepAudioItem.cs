/*
 * Reads one footstep entry from a JSON object: a ground material and an audio event name, skipping
 * other properties. There is no reset before the loop. When the data omits them,
 * GroundMaterialType keeps its enum default and FootstepAudioEvent stays null.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Onyx;

namespace Game.GameData
{
	/// <summary>
	/// The footstep sound for one ground material.
	/// </summary>
	public class FootstepAudioItem : GameDataStructure
	{
		public FootstepAudioItem()
		{
		}

		public GroundMaterialType GroundMaterialType { get; private set; }
		public string FootstepAudioEvent { get; private set; }

		public override void Parse(JsonTextReader jsonReader)
		{
			while (jsonReader.Read())
			{
				if (jsonReader.TokenType == JsonToken.PropertyName)
				{
					string propertyName = jsonReader.Value as string;
					if (propertyName.Equals("GroundMaterialType"))
					{
						// An unknown material name makes Enum.Parse throw instead of yielding a
						// default.
						GroundMaterialType = (GroundMaterialType)Enum.Parse(typeof(GroundMaterialType), jsonReader.ReadAsString());
					}
					else if (propertyName.Equals("FootstepAudioEvent"))
					{
						FootstepAudioEvent = jsonReader.ReadAsString();
					}
					else
					{
						JsonUtilities.DiscardNextBlock(jsonReader);
					}
				}
				else if (jsonReader.TokenType == JsonToken.EndObject)
				{
					// Returns at the entry's closing brace so the array parser can move on to the
					// next element.
					return;
				}
			}
		}
	}
}
