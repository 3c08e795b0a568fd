/*
 * Holds one subrace's appearance choices read from JSON. Parse walks the object's tokens, filling
 * the subrace, the hair and skin colour lists and the second colour channel, and returns at the
 * object's end. InitEmptyComponent sets both colour lists to empty lists so they are not null
 * before parsing.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Onyx;

namespace Game.GameData
{
	/// <summary>
	/// The hair and skin colours and second colour channel of one subrace.
	/// </summary>
	public class SubraceAppearanceData : GameDataStructure
	{
		public SubraceAppearanceData()
		{
		}

		public Subrace Subrace { get; private set; }
		public List<OEIFormats.OEIColor> HairColors { get; private set; }
		public List<OEIFormats.OEIColor> SkinColors { get; private set; }
		public CharacterColorChannel ColorChannel2 { get; private set; }

		protected override void InitEmptyComponent()
		{
			HairColors = new List<OEIFormats.OEIColor>();
			SkinColors = new List<OEIFormats.OEIColor>();
		}

		public override void Parse(JsonTextReader jsonReader)
		{
			while (jsonReader.Read())
			{
				if (jsonReader.TokenType == JsonToken.PropertyName)
				{
					string propertyName = jsonReader.Value as string;
					if (propertyName.Equals("Subrace"))
					{
						// Enum.Parse matches the string to a Subrace name case-sensitively and
						// throws ArgumentException on a name the enum lacks.
						Subrace = (Subrace)Enum.Parse(typeof(Subrace), jsonReader.ReadAsString());
					}
					else if (propertyName.Equals("HairColors"))
					{
						// A present array replaces the list set by InitEmptyComponent rather than
						// adding to it.
						HairColors = GameDataObject.ParseColorArray(jsonReader);
					}
					else if (propertyName.Equals("SkinColors"))
					{
						SkinColors = GameDataObject.ParseColorArray(jsonReader);
					}
					else if (propertyName.Equals("ColorChannel2"))
					{
						ColorChannel2 = (CharacterColorChannel)Enum.Parse(typeof(CharacterColorChannel), jsonReader.ReadAsString());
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
