/*
 * Reads one tutorial page from a JSON object: a string-table ID for its text and an image string,
 * with GetText looking the ID up in the Tutorial table. Parse reads tokens until the object's
 * closing brace and hands any other property to JsonUtilities.DiscardNextBlock.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Onyx;

namespace Game.GameData
{
	/// <summary>
	/// One page of a tutorial: its text and image.
	/// </summary>
	public class TutorialPage : GameDataStructure
	{
		public TutorialPage()
		{
		}

		public int Text { get; private set; }
		public StringTableType TextStringTable { get { return StringTableType.Tutorial; } }
		public string GetText() { return StringTableManager.GetText(TextStringTable, Text); }
		public string Image { get; private set; }

		protected override void InitEmptyComponent()
		{
			// The empty page's text ID is -1, not 0, and GetText passes that value to
			// StringTableManager unchanged.
			Text = -1;
		}

		public override void Parse(JsonTextReader jsonReader)
		{
			while (jsonReader.Read())
			{
				if (jsonReader.TokenType == JsonToken.PropertyName)
				{
					string propertyName = jsonReader.Value as string;
					if (propertyName.Equals("Text"))
					{
						Text = jsonReader.ReadAsInt32().Value;
					}
					else if (propertyName.Equals("Image"))
					{
						Image = jsonReader.ReadAsString();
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
