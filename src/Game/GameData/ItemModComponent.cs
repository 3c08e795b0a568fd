/*
 * Holds the string ids, category and cost of an enchantment, filled from a JSON object by Parse.
 * GetDisplayName and GetDescription look the ids up in the Items string table through
 * StringTableManager. Empty is a shared instance built on first access, with both string ids at
 * -1.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Onyx;

namespace Game.GameData
{
	/// <summary>
	/// Name, description, category and cost of an item enchantment.
	/// </summary>
	public class ItemModComponent : GameDataComponent
	{
		private static ItemModComponent s_empty;

		public static ItemModComponent Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new ItemModComponent();
					s_empty.InitEmptyComponent();
				}
				return s_empty;
			}
		}

		public int DisplayName { get; private set; }
		public StringTableType DisplayNameStringTable { get { return StringTableType.Items; } }
		public string GetDisplayName() { return StringTableManager.GetText(DisplayNameStringTable, DisplayName); }
		public string GetDisplayName(Gender gender) { return StringTableManager.GetText(DisplayNameStringTable, DisplayName, gender); }
		public int Description { get; private set; }
		public StringTableType DescriptionStringTable { get { return StringTableType.Items; } }
		public string GetDescription() { return StringTableManager.GetText(DescriptionStringTable, Description); }
		public EnchantCategory EnchantCategory { get; private set; }
		public int Cost { get; private set; }

		/// <summary>
		/// Sets only the two string ids, to -1; EnchantCategory and Cost keep their default values.
		/// </summary>
		protected override void InitEmptyComponent()
		{
			DisplayName = -1;
			Description = -1;
		}

		/// <summary>
		/// Reads tokens until the first EndObject and returns there; keys are matched
		/// case-sensitively and unknown ones are handed to JsonUtilities.DiscardNextBlock. A JSON
		/// null for a number makes .Value throw InvalidOperationException.
		/// </summary>
		public override void Parse(JsonTextReader jsonReader)
		{
			while (jsonReader.Read())
			{
				if (jsonReader.TokenType == JsonToken.PropertyName)
				{
					string propertyName = jsonReader.Value as string;
					if (propertyName.Equals("DisplayName"))
					{
						DisplayName = jsonReader.ReadAsInt32().Value;
					}
					else if (propertyName.Equals("Description"))
					{
						Description = jsonReader.ReadAsInt32().Value;
					}
					else if (propertyName.Equals("EnchantCategory"))
					{
						// Enum.Parse throws when the text is neither a member name nor a number.
						EnchantCategory = (EnchantCategory)Enum.Parse(typeof(EnchantCategory), jsonReader.ReadAsString());
					}
					else if (propertyName.Equals("Cost"))
					{
						Cost = jsonReader.ReadAsInt32().Value;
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
