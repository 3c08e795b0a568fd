/*
 * Holds a recipe category's string-table name ID and the skill its recipes require, both read from
 * JSON by Parse. UpdateReferences then lets that skill value resolve its own references. Empty has
 * name ID -1 and a blank SkillValue.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Onyx;

namespace Game.GameData
{
	/// <summary>
	/// Name of a recipe category and the skill its recipes need.
	/// </summary>
	public class RecipeCategoryComponent : GameDataComponent
	{
		private static RecipeCategoryComponent s_empty;

		public static RecipeCategoryComponent Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new RecipeCategoryComponent();
					s_empty.InitEmptyComponent();
				}
				return s_empty;
			}
		}

		public int DisplayName { get; private set; }
		public StringTableType DisplayNameStringTable { get { return StringTableType.Gui; } }
		public SkillValue SkillRequirement { get; private set; }

		public override void UpdateReferences(IGameDataProvider gameDataManager)
		{
			// A category whose JSON has no SkillRequirement gets a blank SkillValue here, so
			// SkillRequirement is non-null once this has run.
			if (SkillRequirement == null)
			{
				SkillRequirement = new SkillValue();
			}
			SkillRequirement.UpdateReferences(gameDataManager);
		}

		protected override void InitEmptyComponent()
		{
			DisplayName = -1;
			SkillRequirement = new SkillValue();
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
					else if (propertyName.Equals("SkillRequirement"))
					{
						// Each read makes a fresh SkillValue, and GameDataStructure.Parse fills it
						// in place from the nested object.
						SkillRequirement = new SkillValue();
						GameDataStructure.Parse(jsonReader, SkillRequirement);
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
