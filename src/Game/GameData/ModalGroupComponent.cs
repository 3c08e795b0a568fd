/*
 * Holds a modal group's name as a string-table id, along with its MustBeActive flag, both read
 * from JSON by Parse. The GetDisplayName overloads look the id up in the Gui string table, and one
 * of them also passes a gender.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Onyx;

namespace Game.GameData
{
	/// <summary>
	/// Name of a modal group and whether one of its modes must always be on.
	/// </summary>
	public class ModalGroupComponent : GameDataComponent
	{
		private static ModalGroupComponent s_empty;

		public static ModalGroupComponent Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new ModalGroupComponent();
					s_empty.InitEmptyComponent();
				}
				return s_empty;
			}
		}

		public int DisplayName { get; private set; }
		public StringTableType DisplayNameStringTable { get { return StringTableType.Gui; } }
		public string GetDisplayName() { return StringTableManager.GetText(DisplayNameStringTable, DisplayName); }
		public string GetDisplayName(Gender gender) { return StringTableManager.GetText(DisplayNameStringTable, DisplayName, gender); }
		public bool MustBeActive { get; private set; }

		protected override void InitEmptyComponent()
		{
			// Empty gets -1 instead of 0 as its id, so a text lookup for it asks the Gui table for
			// id -1; what that yields depends on StringTableManager.
			DisplayName = -1;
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
						// Read as Int32; a JSON null here makes .Value throw.
						DisplayName = jsonReader.ReadAsInt32().Value;
					}
					else if (propertyName.Equals("MustBeActive"))
					{
						MustBeActive = jsonReader.ReadAsBoolean().Value;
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
