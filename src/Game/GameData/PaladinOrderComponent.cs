/*
 * Holds the string IDs of a paladin order's name and description, both in the Gui table. Parse
 * reads them from JSON, and Empty is a shared instance with both IDs at -1.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Onyx;

namespace Game.GameData
{
	/// <summary>
	/// Name and description of a paladin order.
	/// </summary>
	public class PaladinOrderComponent : GameDataComponent
	{
		/// <summary>
		/// Built lazily by the Empty getter and shared by every caller from then on.
		/// </summary>
		private static PaladinOrderComponent s_empty;

		public static PaladinOrderComponent Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new PaladinOrderComponent();
					s_empty.InitEmptyComponent();
				}
				return s_empty;
			}
		}

		public int DisplayName { get; private set; }
		public StringTableType DisplayNameStringTable { get { return StringTableType.Gui; } }
		public string GetDisplayName(Gender gender) { return StringTableManager.GetText(DisplayNameStringTable, DisplayName, gender); }
		/// <summary>
		/// Only the ID and its table are exposed; unlike DisplayName, no method here turns the
		/// description into text.
		/// </summary>
		public int Description { get; private set; }
		public StringTableType DescriptionStringTable { get { return StringTableType.Gui; } }

		protected override void InitEmptyComponent()
		{
			DisplayName = -1;
			Description = -1;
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
					else if (propertyName.Equals("Description"))
					{
						// Properties may come in any order. Any name other than these two is
						// handed to JsonUtilities.DiscardNextBlock.
						Description = jsonReader.ReadAsInt32().Value;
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
