/*
 * Holds one race's data as read from JSON: its Race type, string-table IDs for name and
 * description, six attribute adjustments, an icon path and the subraces offered at character
 * creation. Parse fills the plain values and the subrace ID list from the object the reader is in.
 * UpdateReferences then turns those IDs into SubraceGameData records through the data provider, so
 * it has to run after Parse. Empty is one shared instance for records that lack this component.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Onyx;

namespace Game.GameData
{
	/// <summary>
	/// Race type, name, description and the attribute adjustments the race gives.
	/// </summary>
	public class RaceComponent : GameDataComponent
	{
		private static RaceComponent s_empty;

		/// <summary>
		/// Built on first read and then shared by every caller. Its values come from the
		/// constructor and InitEmptyComponent alone: an empty icon, empty subrace lists and -1 for
		/// both string IDs.
		/// </summary>
		public static RaceComponent Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new RaceComponent();
					s_empty.InitEmptyComponent();
				}
				return s_empty;
			}
		}

		public Race Type { get; private set; }
		public int DisplayName { get; private set; }
		public StringTableType DisplayNameStringTable { get { return StringTableType.Gui; } }
		public string GetDisplayName() { return StringTableManager.GetText(DisplayNameStringTable, DisplayName); }
		public string GetDisplayName(Gender gender) { return StringTableManager.GetText(DisplayNameStringTable, DisplayName, gender); }
		public int Description { get; private set; }
		public StringTableType DescriptionStringTable { get { return StringTableType.Gui; } }
		public string GetDescription() { return StringTableManager.GetText(DescriptionStringTable, Description); }
		public string GetDescription(Gender gender) { return StringTableManager.GetText(DescriptionStringTable, Description, gender); }
		public int Might { get; private set; }
		public int Constitution { get; private set; }
		public int Dexterity { get; private set; }
		public int Perception { get; private set; }
		public int Intellect { get; private set; }
		public int Resolve { get; private set; }
		public string Icon { get; private set; }
		/// <summary>
		/// The subraces offered for this race when a character is created.
		/// </summary>
		public List<SubraceGameData> CharacterCreationSubraces { get; private set; }
		public List<Guid> CharacterCreationSubracesIDs { get; private set; }

		/// <summary>
		/// Gives the icon and both lists non-null starting values, so a record whose JSON omits
		/// them reads as empty rather than null.
		/// </summary>
		public RaceComponent()
		{
			Icon = string.Empty;
			CharacterCreationSubraces = new List<SubraceGameData>();
			CharacterCreationSubracesIDs = new List<Guid>();
		}

		public override void UpdateReferences(IGameDataProvider gameDataManager)
		{
			// Rebuilds the list on each call, sized to the ID count, so repeated calls do not pile
			// up entries. An ID that does not resolve to a SubraceGameData is dropped; for
			// example, three IDs with one unknown give two subraces, kept in the same relative
			// order.
			CharacterCreationSubraces = new List<SubraceGameData>(CharacterCreationSubracesIDs.Count);
			for (int i = 0; i < CharacterCreationSubracesIDs.Count; ++i)
			{
				SubraceGameData gameDataObject = gameDataManager.GetGameDataObject(CharacterCreationSubracesIDs[i]) as SubraceGameData;
				if (gameDataObject != null)
				{
					CharacterCreationSubraces.Add(gameDataObject);
				}
			}
		}

		protected override void InitEmptyComponent()
		{
			DisplayName = -1;
			Description = -1;
		}

		public override void Parse(JsonTextReader jsonReader)
		{
			// Reads tokens until the EndObject that closes this component. Each known name reads
			// its own value with the matching call, and DiscardNextBlock skips the value of any
			// other name. Names match exactly, so case matters.
			while (jsonReader.Read())
			{
				if (jsonReader.TokenType == JsonToken.PropertyName)
				{
					string propertyName = jsonReader.Value as string;
					if (propertyName.Equals("Type"))
					{
						// The string must name a Race member; any other string makes Enum.Parse
						// throw ArgumentException.
						Type = (Race)Enum.Parse(typeof(Race), jsonReader.ReadAsString());
					}
					else if (propertyName.Equals("DisplayName"))
					{
						// Calling .Value on the nullable result throws InvalidOperationException
						// if the JSON value is null; the same holds for each integer read below.
						DisplayName = jsonReader.ReadAsInt32().Value;
					}
					else if (propertyName.Equals("Description"))
					{
						Description = jsonReader.ReadAsInt32().Value;
					}
					else if (propertyName.Equals("Might"))
					{
						Might = jsonReader.ReadAsInt32().Value;
					}
					else if (propertyName.Equals("Constitution"))
					{
						Constitution = jsonReader.ReadAsInt32().Value;
					}
					else if (propertyName.Equals("Dexterity"))
					{
						Dexterity = jsonReader.ReadAsInt32().Value;
					}
					else if (propertyName.Equals("Perception"))
					{
						Perception = jsonReader.ReadAsInt32().Value;
					}
					else if (propertyName.Equals("Intellect"))
					{
						Intellect = jsonReader.ReadAsInt32().Value;
					}
					else if (propertyName.Equals("Resolve"))
					{
						Resolve = jsonReader.ReadAsInt32().Value;
					}
					else if (propertyName.Equals("Icon"))
					{
						Icon = jsonReader.ReadAsString();
					}
					else if (propertyName.Equals("CharacterCreationSubracesIDs"))
					{
						CharacterCreationSubracesIDs = GameDataObject.ParseGuidArray(jsonReader);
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
