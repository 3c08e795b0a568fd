/*
 * Holds a skill's name and description keys, icon path, active flag and glossary link as read from
 * JSON, with a shared Empty instance for skills that lack it. Texts are looked up by the stored
 * keys in the Gui string table. Parse stores the glossary entry only as an ID, and
 * UpdateReferences turns it into a record, so UpdateReferences must run after Parse.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Onyx;

namespace Game.GameData
{
	/// <summary>
	/// Name, description, icon and glossary entry of a skill, and whether it is an active or a passive skill.
	/// </summary>
	public class SkillComponent : GameDataComponent
	{
		private static SkillComponent s_empty;

		public static SkillComponent Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new SkillComponent();
					s_empty.InitEmptyComponent();
				}
				return s_empty;
			}
		}

		public int DisplayName { get; private set; }
		public StringTableType DisplayNameStringTable { get { return StringTableType.Gui; } }
		public string GetDisplayName() { return StringTableManager.GetText(DisplayNameStringTable, DisplayName); }
		public string GetDisplayName(Gender gender) { return StringTableManager.GetText(DisplayNameStringTable, DisplayName, gender); }
		public int Description { get; private set; }
		public StringTableType DescriptionStringTable { get { return StringTableType.Gui; } }
		/// <summary>
		/// The description has no gender overload, unlike the name.
		/// </summary>
		public string GetDescription() { return StringTableManager.GetText(DescriptionStringTable, Description); }
		public string Icon { get; private set; }
		public bool ActiveSkill { get; private set; }
		public GlossaryEntryGameData GlossaryEntry { get; private set; }
		public Guid GlossaryEntryID { get; private set; }

		public override void UpdateReferences(IGameDataProvider gameDataManager)
		{
			// An ID that resolves to nothing, or to a record that is not a glossary entry, leaves
			// GlossaryEntryGameData.Empty, so readers never get null once this has run.
			GlossaryEntry = gameDataManager.GetGameDataObject(GlossaryEntryID) as GlossaryEntryGameData;
			if (GlossaryEntry == null)
			{
				GlossaryEntry = GlossaryEntryGameData.Empty;
			}
		}

		protected override void InitEmptyComponent()
		{
			// -1 for both text keys marks the Empty component as having no text; a parsed
			// component keeps the keys its JSON gives.
			DisplayName = -1;
			Description = -1;
			GlossaryEntry = GlossaryEntryGameData.Empty;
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
						Description = jsonReader.ReadAsInt32().Value;
					}
					else if (propertyName.Equals("Icon"))
					{
						Icon = jsonReader.ReadAsString();
					}
					else if (propertyName.Equals("ActiveSkill"))
					{
						// ReadAsBoolean().Value throws on a null token, so the data must give
						// ActiveSkill as true or false.
						ActiveSkill = jsonReader.ReadAsBoolean().Value;
					}
					else if (propertyName.Equals("GlossaryEntryID"))
					{
						// new Guid throws on a string that is not a GUID.
						GlossaryEntryID = new Guid(jsonReader.ReadAsString());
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
