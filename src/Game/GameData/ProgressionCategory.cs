/*
 * Pairs one ProgressionCategoryFlag with the Gui string ID of its name. Parse reads both from
 * JSON, converting the category from its enum name.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Onyx;

namespace Game.GameData
{
	/// <summary>
	/// The name a class progression table shows for one ability category.
	/// </summary>
	public class ProgressionCategory : GameDataStructure
	{
		public ProgressionCategory()
		{
			// Starts at -1, so a category parsed without a DisplayName property keeps -1 rather
			// than 0.
			DisplayName = -1;
		}

		public ProgressionCategoryFlag Category { get; private set; }
		public int DisplayName { get; private set; }
		public StringTableType DisplayNameStringTable { get { return StringTableType.Gui; } }
		public string GetDisplayName() { return StringTableManager.GetText(DisplayNameStringTable, DisplayName); }

		public override void Parse(JsonTextReader jsonReader)
		{
			while (jsonReader.Read())
			{
				if (jsonReader.TokenType == JsonToken.PropertyName)
				{
					string propertyName = jsonReader.Value as string;
					if (propertyName.Equals("Category"))
					{
						// Enum.Parse is case-sensitive and throws on an unknown name or null; a
						// comma-separated list of names gives the bitwise OR of their values.
						Category = (ProgressionCategoryFlag)Enum.Parse(typeof(ProgressionCategoryFlag), jsonReader.ReadAsString());
					}
					else if (propertyName.Equals("DisplayName"))
					{
						DisplayName = jsonReader.ReadAsInt32().Value;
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
