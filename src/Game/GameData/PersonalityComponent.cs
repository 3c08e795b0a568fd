/*
 * Holds a personality's int Value, a flag for whether character creation offers it, and the string
 * ID of its name. Parse fills the three from JSON, and Empty is a shared instance whose name ID is
 * -1.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Onyx;

namespace Game.GameData
{
	/// <summary>
	/// Value and name of a personality, and whether character creation offers it.
	/// </summary>
	public class PersonalityComponent : GameDataComponent
	{
		private static PersonalityComponent s_empty;

		public static PersonalityComponent Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new PersonalityComponent();
					s_empty.InitEmptyComponent();
				}
				return s_empty;
			}
		}

		/// <summary>
		/// Defaults to 0 when the property is absent; only the JSON sets it.
		/// </summary>
		public int Value { get; private set; }
		public bool AvailableInCharacterCreation { get; private set; }
		public int LocalizedName { get; private set; }
		public StringTableType LocalizedNameStringTable { get { return StringTableType.Gui; } }
		/// <summary>
		/// This overload asks StringTableManager for the text without a gender; the next one passes
		/// a gender through.
		/// </summary>
		public string GetLocalizedName() { return StringTableManager.GetText(LocalizedNameStringTable, LocalizedName); }
		public string GetLocalizedName(Gender gender) { return StringTableManager.GetText(LocalizedNameStringTable, LocalizedName, gender); }

		protected override void InitEmptyComponent()
		{
			LocalizedName = -1;
		}

		public override void Parse(JsonTextReader jsonReader)
		{
			while (jsonReader.Read())
			{
				if (jsonReader.TokenType == JsonToken.PropertyName)
				{
					string propertyName = jsonReader.Value as string;
					if (propertyName.Equals("Value"))
					{
						Value = jsonReader.ReadAsInt32().Value;
					}
					else if (propertyName.Equals("AvailableInCharacterCreation"))
					{
						// A missing property leaves false, as on Empty, while a JSON null makes
						// .Value throw.
						AvailableInCharacterCreation = jsonReader.ReadAsBoolean().Value;
					}
					else if (propertyName.Equals("LocalizedName"))
					{
						LocalizedName = jsonReader.ReadAsInt32().Value;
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
