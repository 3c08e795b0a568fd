/*
 * Holds three string ids and an icon name for a keyword, filled from a JSON object by Parse. Each
 * id has a plain and a gendered getter that look the text up in the Gui string table through
 * StringTableManager. Empty is a shared instance built on first access, with all three ids at -1
 * and Icon left null.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Onyx;

namespace Game.GameData
{
	/// <summary>
	/// The strings and icon of an ability keyword.
	/// </summary>
	public class KeywordComponent : GameDataComponent
	{
		private static KeywordComponent s_empty;

		public static KeywordComponent Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new KeywordComponent();
					s_empty.InitEmptyComponent();
				}
				return s_empty;
			}
		}

		/// <summary>
		/// Each string id is paired with a table property that always returns Gui; both getters
		/// pass the table and the id to StringTableManager.
		/// </summary>
		public int GuiDisplayString { get; private set; }
		public StringTableType GuiDisplayStringStringTable { get { return StringTableType.Gui; } }
		public string GetGuiDisplayString() { return StringTableManager.GetText(GuiDisplayStringStringTable, GuiDisplayString); }
		public string GetGuiDisplayString(Gender gender) { return StringTableManager.GetText(GuiDisplayStringStringTable, GuiDisplayString, gender); }
		public int AbilitiesDisplayString { get; private set; }
		public StringTableType AbilitiesDisplayStringStringTable { get { return StringTableType.Gui; } }
		public string GetAbilitiesDisplayString() { return StringTableManager.GetText(AbilitiesDisplayStringStringTable, AbilitiesDisplayString); }
		public string GetAbilitiesDisplayString(Gender gender) { return StringTableManager.GetText(AbilitiesDisplayStringStringTable, AbilitiesDisplayString, gender); }
		public int OverridePluralEffect { get; private set; }
		public StringTableType OverridePluralEffectStringTable { get { return StringTableType.Gui; } }
		public string GetOverridePluralEffect() { return StringTableManager.GetText(OverridePluralEffectStringTable, OverridePluralEffect); }
		public string GetOverridePluralEffect(Gender gender) { return StringTableManager.GetText(OverridePluralEffectStringTable, OverridePluralEffect, gender); }
		public string Icon { get; private set; }

		protected override void InitEmptyComponent()
		{
			GuiDisplayString = -1;
			AbilitiesDisplayString = -1;
			OverridePluralEffect = -1;
		}

		/// <summary>
		/// Reads tokens until the first EndObject and returns there; unknown keys go to
		/// JsonUtilities.DiscardNextBlock. A JSON null for any of the three ids makes .Value throw,
		/// while a JSON null for Icon is simply stored as null.
		/// </summary>
		public override void Parse(JsonTextReader jsonReader)
		{
			while (jsonReader.Read())
			{
				if (jsonReader.TokenType == JsonToken.PropertyName)
				{
					string propertyName = jsonReader.Value as string;
					if (propertyName.Equals("GuiDisplayString"))
					{
						GuiDisplayString = jsonReader.ReadAsInt32().Value;
					}
					else if (propertyName.Equals("AbilitiesDisplayString"))
					{
						AbilitiesDisplayString = jsonReader.ReadAsInt32().Value;
					}
					else if (propertyName.Equals("OverridePluralEffect"))
					{
						OverridePluralEffect = jsonReader.ReadAsInt32().Value;
					}
					else if (propertyName.Equals("Icon"))
					{
						Icon = jsonReader.ReadAsString();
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
