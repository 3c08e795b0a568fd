/*
 * Holds a topic read from JSON: three Gui string table IDs (the name and the positive and negative
 * descriptions), a circular icon name and an integer value. The getters resolve these IDs through
 * StringTableManager, the descriptions only in a gendered form. Empty is a shared instance built
 * once with all three IDs at -1, leaving CircularIcon null and Value 0.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Onyx;

namespace Game.GameData
{
	/// <summary>
	/// Name, icon and the texts a companion's attitude on the topic shows.
	/// </summary>
	public class TopicComponent : GameDataComponent
	{
		private static TopicComponent s_empty;

		public static TopicComponent Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new TopicComponent();
					s_empty.InitEmptyComponent();
				}
				return s_empty;
			}
		}

		public int DisplayName { get; private set; }
		public StringTableType DisplayNameStringTable { get { return StringTableType.Gui; } }
		public string GetDisplayName() { return StringTableManager.GetText(DisplayNameStringTable, DisplayName); }
		public string GetDisplayName(Gender gender) { return StringTableManager.GetText(DisplayNameStringTable, DisplayName, gender); }
		public int PositiveDescription { get; private set; }
		public StringTableType PositiveDescriptionStringTable { get { return StringTableType.Gui; } }
		public string GetPositiveDescription(Gender gender) { return StringTableManager.GetText(PositiveDescriptionStringTable, PositiveDescription, gender); }
		public int NegativeDescription { get; private set; }
		public StringTableType NegativeDescriptionStringTable { get { return StringTableType.Gui; } }
		public string GetNegativeDescription(Gender gender) { return StringTableManager.GetText(NegativeDescriptionStringTable, NegativeDescription, gender); }
		public string CircularIcon { get; private set; }
		/// <summary>
		/// Read as a plain integer; it is not a string ID and has no getter that looks it up.
		/// </summary>
		public int Value { get; private set; }

		protected override void InitEmptyComponent()
		{
			// -1 marks each text as unset on the Empty instance; Parse overwrites an ID only when
			// its property appears.
			DisplayName = -1;
			PositiveDescription = -1;
			NegativeDescription = -1;
		}

		public override void Parse(JsonTextReader jsonReader)
		{
			while (jsonReader.Read())
			{
				if (jsonReader.TokenType == JsonToken.PropertyName)
				{
					string propertyName = jsonReader.Value as string;
					// Names are compared with string.Equals, which is ordinal and case-sensitive,
					// so a key spelled with other casing falls through to DiscardNextBlock.
					if (propertyName.Equals("DisplayName"))
					{
						DisplayName = jsonReader.ReadAsInt32().Value;
					}
					else if (propertyName.Equals("PositiveDescription"))
					{
						PositiveDescription = jsonReader.ReadAsInt32().Value;
					}
					else if (propertyName.Equals("NegativeDescription"))
					{
						NegativeDescription = jsonReader.ReadAsInt32().Value;
					}
					else if (propertyName.Equals("CircularIcon"))
					{
						CircularIcon = jsonReader.ReadAsString();
					}
					else if (propertyName.Equals("Value"))
					{
						Value = jsonReader.ReadAsInt32().Value;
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
