/*
 * Describes one subrace as a game data component. Parse reads its type, the GUID of its race and
 * three string table IDs, and UpdateReferences later turns that GUID into the RaceGameData object.
 * The text getters look up the IDs in the Gui string table through StringTableManager. Empty is
 * one shared instance whose IDs are -1 and whose race is RaceGameData.Empty.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Onyx;

namespace Game.GameData
{
	/// <summary>
	/// Subrace type, its race, name and description.
	/// </summary>
	public class SubraceComponent : GameDataComponent
	{
		private static SubraceComponent s_empty;

		/// <summary>
		/// Built on first access and then reused, so every caller gets the same instance.
		/// </summary>
		public static SubraceComponent Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new SubraceComponent();
					s_empty.InitEmptyComponent();
				}
				return s_empty;
			}
		}

		public Subrace Type { get; private set; }
		public RaceGameData Race { get; private set; }
		public Guid RaceID { get; private set; }
		public int DisplayName { get; private set; }
		public StringTableType DisplayNameStringTable { get { return StringTableType.Gui; } }
		public string GetDisplayName() { return StringTableManager.GetText(DisplayNameStringTable, DisplayName); }
		public string GetDisplayName(Gender gender) { return StringTableManager.GetText(DisplayNameStringTable, DisplayName, gender); }
		public int Description { get; private set; }
		/// <summary>
		/// Text naming what the subrace gives; -1 when it gives nothing to list.
		/// </summary>
		public int EffectsText { get; private set; }
		public StringTableType EffectsTextStringTable { get { return StringTableType.Gui; } }
		public string GetEffectsText() { return StringTableManager.GetText(EffectsTextStringTable, EffectsText); }
		public StringTableType DescriptionStringTable { get { return StringTableType.Gui; } }
		public string GetDescription() { return StringTableManager.GetText(DescriptionStringTable, Description); }

		public override void UpdateReferences(IGameDataProvider gameDataManager)
		{
			// Needs Parse to have run first so that RaceID holds the race's GUID. A lookup that
			// finds nothing, or finds an object that is not a RaceGameData, makes the as-cast
			// yield null, and the fallback below then keeps Race non-null.
			Race = gameDataManager.GetGameDataObject(RaceID) as RaceGameData;
			if (Race == null)
			{
				Race = RaceGameData.Empty;
			}
		}

		protected override void InitEmptyComponent()
		{
			Race = RaceGameData.Empty;
			DisplayName = -1;
			Description = -1;
			EffectsText = -1;
		}

		public override void Parse(JsonTextReader jsonReader)
		{
			while (jsonReader.Read())
			{
				if (jsonReader.TokenType == JsonToken.PropertyName)
				{
					string propertyName = jsonReader.Value as string;
					if (propertyName.Equals("Type"))
					{
						Type = (Subrace)Enum.Parse(typeof(Subrace), jsonReader.ReadAsString());
					}
					else if (propertyName.Equals("RaceID"))
					{
						RaceID = new Guid(jsonReader.ReadAsString());
					}
					else if (propertyName.Equals("DisplayName"))
					{
						// ReadAsInt32 returns a nullable int, so a JSON null here makes .Value
						// throw InvalidOperationException.
						DisplayName = jsonReader.ReadAsInt32().Value;
					}
					else if (propertyName.Equals("Description"))
					{
						Description = jsonReader.ReadAsInt32().Value;
					}
					else if (propertyName.Equals("EffectsText"))
					{
						EffectsText = jsonReader.ReadAsInt32().Value;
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
