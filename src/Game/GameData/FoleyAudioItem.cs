/*
 * Reads one foley entry from a JSON object: an armour material and an audio event name, skipping
 * any other property. Nothing is reset before the loop. A missing material therefore stays at
 * ArmorMaterial's default value, and a missing event name stays null.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Onyx;

namespace Game.GameData
{
	/// <summary>
	/// The jostle (foley) sound for one armour material.
	/// </summary>
	public class FoleyAudioItem : GameDataStructure
	{
		public FoleyAudioItem()
		{
		}

		public ArmorMaterial ArmorMaterialType { get; private set; }
		public string FoleyAudioEvent { get; private set; }

		public override void Parse(JsonTextReader jsonReader)
		{
			while (jsonReader.Read())
			{
				if (jsonReader.TokenType == JsonToken.PropertyName)
				{
					string propertyName = jsonReader.Value as string;
					if (propertyName.Equals("ArmorMaterialType"))
					{
						// A name that is not an ArmorMaterial member makes Enum.Parse throw
						// instead of falling back to a default.
						ArmorMaterialType = (ArmorMaterial)Enum.Parse(typeof(ArmorMaterial), jsonReader.ReadAsString());
					}
					else if (propertyName.Equals("FoleyAudioEvent"))
					{
						FoleyAudioEvent = jsonReader.ReadAsString();
					}
					else
					{
						JsonUtilities.DiscardNextBlock(jsonReader);
					}
				}
				else if (jsonReader.TokenType == JsonToken.EndObject)
				{
					// Returns at the entry's own closing brace, leaving the reader ready for the
					// next array element.
					return;
				}
			}
		}
	}
}
