/*
 * Holds the fields every item record shares: string-table IDs for name and description, icon
 * names, type and filter enums, value, stack size and a set of flags. Parse fills them from one
 * JSON object, skipping unknown properties and returning at the first EndObject. Name and
 * description text is looked up in the Items string table at call time rather than stored.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Onyx;

namespace Game.GameData
{
	/// <summary>
	/// Name, description, icons, value, stacking and store/quest rules of an item.
	/// </summary>
	public class ItemComponent : GameDataComponent
	{
		private static ItemComponent s_empty;

		public static ItemComponent Empty
		{
			get
			{
				if (s_empty == null)
				{
					// Created on first read and cached; InitEmptyComponent gives it -1 for both
					// text IDs, while the remaining fields stay at 0, false, null or the enums'
					// zero value.
					s_empty = new ItemComponent();
					s_empty.InitEmptyComponent();
				}
				return s_empty;
			}
		}

		public int DisplayName { get; private set; }
		public StringTableType DisplayNameStringTable { get { return StringTableType.Items; } }
		/// <summary>
		/// Each call goes to StringTableManager with the current ID, so the text follows whatever
		/// the string table holds when asked.
		/// </summary>
		public string GetDisplayName() { return StringTableManager.GetText(DisplayNameStringTable, DisplayName); }
		public string GetDisplayName(Gender gender) { return StringTableManager.GetText(DisplayNameStringTable, DisplayName, gender); }
		public int DescriptionText { get; private set; }
		public StringTableType DescriptionTextStringTable { get { return StringTableType.Items; } }
		public string GetDescriptionText() { return StringTableManager.GetText(DescriptionTextStringTable, DescriptionText); }
		public string GetDescriptionText(Gender gender) { return StringTableManager.GetText(DescriptionTextStringTable, DescriptionText, gender); }
		public string IconTextureSmall { get; private set; }
		public string IconTextureLarge { get; private set; }
		public ItemType ItemType { get; private set; }
		public ItemFilter FilterType { get; private set; }
		public int Value { get; private set; }
		public int MaxStackSize { get; private set; }
		public bool IsCurrency { get; private set; }
		public bool IsQuestItem { get; private set; }
		public bool IsAdventuringItem { get; private set; }
		public bool IsPlaceholder { get; private set; }
		public bool CanSellForFullValue { get; private set; }
		public bool CanBePickpocketed { get; private set; }

		/// <summary>
		/// Parse does not call this, so a record built by Parse alone keeps 0, not -1, for any text
		/// ID the data leaves out.
		/// </summary>
		protected override void InitEmptyComponent()
		{
			DisplayName = -1;
			DescriptionText = -1;
		}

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
					else if (propertyName.Equals("DescriptionText"))
					{
						DescriptionText = jsonReader.ReadAsInt32().Value;
					}
					else if (propertyName.Equals("IconTextureSmall"))
					{
						IconTextureSmall = jsonReader.ReadAsString();
					}
					else if (propertyName.Equals("IconTextureLarge"))
					{
						IconTextureLarge = jsonReader.ReadAsString();
					}
					else if (propertyName.Equals("ItemType"))
					{
						// Enum.Parse needs an exact member name, case included, or a number; other
						// text throws ArgumentException, and a JSON null throws
						// ArgumentNullException.
						ItemType = (ItemType)Enum.Parse(typeof(ItemType), jsonReader.ReadAsString());
					}
					else if (propertyName.Equals("FilterType"))
					{
						FilterType = (ItemFilter)Enum.Parse(typeof(ItemFilter), jsonReader.ReadAsString());
					}
					else if (propertyName.Equals("Value"))
					{
						// Value and MaxStackSize are plain ints: a JSON null makes .Value throw
						// InvalidOperationException, and an absent property leaves 0.
						Value = jsonReader.ReadAsInt32().Value;
					}
					else if (propertyName.Equals("MaxStackSize"))
					{
						MaxStackSize = jsonReader.ReadAsInt32().Value;
					}
					else if (propertyName.Equals("IsCurrency"))
					{
						// The flags use ReadAsBoolean, which takes a JSON true or false directly.
						IsCurrency = jsonReader.ReadAsBoolean().Value;
					}
					else if (propertyName.Equals("IsQuestItem"))
					{
						IsQuestItem = jsonReader.ReadAsBoolean().Value;
					}
					else if (propertyName.Equals("IsAdventuringItem"))
					{
						IsAdventuringItem = jsonReader.ReadAsBoolean().Value;
					}
					else if (propertyName.Equals("IsPlaceholder"))
					{
						IsPlaceholder = jsonReader.ReadAsBoolean().Value;
					}
					else if (propertyName.Equals("CanSellForFullValue"))
					{
						CanSellForFullValue = jsonReader.ReadAsBoolean().Value;
					}
					else if (propertyName.Equals("CanBePickpocketed"))
					{
						CanBePickpocketed = jsonReader.ReadAsBoolean().Value;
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
