/*
 * Holds the starting state of a scripting profile: character choices, linked culture, deity and
 * paladin order records, nested classes, attributes, skills, dispositions and companions, and the
 * difficulty and hour of day. Parse reads enums, GUIDs and nested structures from JSON.
 * UpdateReferences needs the IDs that Parse stored; it looks each GUID up through the provider and
 * builds any nested structure the JSON left out, so after both calls none of these reference
 * properties is null. Empty gets the same non-null defaults from InitEmptyComponent.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Onyx;

namespace Game.GameData
{
	/// <summary>
	/// Player character, classes, attributes, skills, dispositions, companions and world settings of a scripting profile.
	/// </summary>
	public class ScriptingProfileComponent : GameDataComponent
	{
		private static ScriptingProfileComponent s_empty;

		public static ScriptingProfileComponent Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new ScriptingProfileComponent();
					s_empty.InitEmptyComponent();
				}
				return s_empty;
			}
		}

		public Gender Gender { get; private set; }
		public Race Race { get; private set; }
		public Subrace Subrace { get; private set; }
		public CultureGameData Culture { get; private set; }
		/// <summary>
		/// CultureID is the stored GUID; Culture is the record it names, which only
		/// UpdateReferences fills in.
		/// </summary>
		public Guid CultureID { get; private set; }
		public Background Background { get; private set; }
		public DeityGameData Deity { get; private set; }
		public Guid DeityID { get; private set; }
		public PaladinOrderGameData PaladinOrder { get; private set; }
		public Guid PaladinOrderID { get; private set; }
		public ScriptingProfileClassesStructure Classes { get; private set; }
		public ScriptingProfileAttributesStructure[] Attributes { get; private set; }
		public ScriptingProfileSkillsStructure Skills { get; private set; }
		public ScriptingProfileDispositionsStructure Dispositions { get; private set; }
		public ScriptingProfileCompanionsStructure Companions { get; private set; }
		public GameDifficulty Difficulty { get; private set; }
		public int CurrentHourOfDay { get; private set; }

		public override void UpdateReferences(IGameDataProvider gameDataManager)
		{
			// A GUID that matches nothing, or that matches a record of another type, makes the
			// as-cast yield null, so the Empty culture is used; the same holds for Deity and
			// PaladinOrder below.
			Culture = gameDataManager.GetGameDataObject(CultureID) as CultureGameData;
			if (Culture == null)
			{
				Culture = CultureGameData.Empty;
			}

			Deity = gameDataManager.GetGameDataObject(DeityID) as DeityGameData;
			if (Deity == null)
			{
				Deity = DeityGameData.Empty;
			}

			PaladinOrder = gameDataManager.GetGameDataObject(PaladinOrderID) as PaladinOrderGameData;
			if (PaladinOrder == null)
			{
				PaladinOrder = PaladinOrderGameData.Empty;
			}

			if (Classes == null)
			{
				Classes = new ScriptingProfileClassesStructure();
			}
			Classes.UpdateReferences(gameDataManager);

			// Parse fills Attributes only when the key is present; otherwise an empty array stands
			// in.
			if (Attributes == null)
			{
				Attributes = new ScriptingProfileAttributesStructure[0];
			}
			for (int i = 0; i < Attributes.Length; i++)
			{
				Attributes[i].UpdateReferences(gameDataManager);
			}

			if (Skills == null)
			{
				Skills = new ScriptingProfileSkillsStructure();
			}
			Skills.UpdateReferences(gameDataManager);

			if (Dispositions == null)
			{
				Dispositions = new ScriptingProfileDispositionsStructure();
			}
			Dispositions.UpdateReferences(gameDataManager);

			if (Companions == null)
			{
				Companions = new ScriptingProfileCompanionsStructure();
			}
			Companions.UpdateReferences(gameDataManager);
		}

		protected override void InitEmptyComponent()
		{
			// These assignments mirror the fallbacks of UpdateReferences, so Empty offers the same
			// non-null properties as a linked component.
			Culture = CultureGameData.Empty;
			Deity = DeityGameData.Empty;
			PaladinOrder = PaladinOrderGameData.Empty;
			Classes = new ScriptingProfileClassesStructure();
			Attributes = new ScriptingProfileAttributesStructure[0];
			Skills = new ScriptingProfileSkillsStructure();
			Dispositions = new ScriptingProfileDispositionsStructure();
			Companions = new ScriptingProfileCompanionsStructure();
		}

		public override void Parse(JsonTextReader jsonReader)
		{
			while (jsonReader.Read())
			{
				if (jsonReader.TokenType == JsonToken.PropertyName)
				{
					string propertyName = jsonReader.Value as string;
					if (propertyName.Equals("Gender"))
					{
						// Enum.Parse matches the string to a member name and throws when the text
						// names no member or is null; the same holds for Race, Subrace, Background
						// and Difficulty.
						Gender = (Gender)Enum.Parse(typeof(Gender), jsonReader.ReadAsString());
					}
					else if (propertyName.Equals("Race"))
					{
						Race = (Race)Enum.Parse(typeof(Race), jsonReader.ReadAsString());
					}
					else if (propertyName.Equals("Subrace"))
					{
						Subrace = (Subrace)Enum.Parse(typeof(Subrace), jsonReader.ReadAsString());
					}
					else if (propertyName.Equals("CultureID"))
					{
						// new Guid throws on text that is not in a GUID format.
						CultureID = new Guid(jsonReader.ReadAsString());
					}
					else if (propertyName.Equals("Background"))
					{
						Background = (Background)Enum.Parse(typeof(Background), jsonReader.ReadAsString());
					}
					else if (propertyName.Equals("DeityID"))
					{
						DeityID = new Guid(jsonReader.ReadAsString());
					}
					else if (propertyName.Equals("PaladinOrderID"))
					{
						PaladinOrderID = new Guid(jsonReader.ReadAsString());
					}
					else if (propertyName.Equals("Classes"))
					{
						// A fresh structure is made before GameDataStructure.Parse fills it, so
						// each "Classes" key replaces the earlier structure; Skills, Dispositions
						// and Companions work the same way.
						Classes = new ScriptingProfileClassesStructure();
						GameDataStructure.Parse(jsonReader, Classes);
					}
					else if (propertyName.Equals("Attributes"))
					{
						Attributes = GameDataObject.ParseArray<ScriptingProfileAttributesStructure>(jsonReader);
					}
					else if (propertyName.Equals("Skills"))
					{
						Skills = new ScriptingProfileSkillsStructure();
						GameDataStructure.Parse(jsonReader, Skills);
					}
					else if (propertyName.Equals("Dispositions"))
					{
						Dispositions = new ScriptingProfileDispositionsStructure();
						GameDataStructure.Parse(jsonReader, Dispositions);
					}
					else if (propertyName.Equals("Companions"))
					{
						Companions = new ScriptingProfileCompanionsStructure();
						GameDataStructure.Parse(jsonReader, Companions);
					}
					else if (propertyName.Equals("Difficulty"))
					{
						Difficulty = (GameDifficulty)Enum.Parse(typeof(GameDifficulty), jsonReader.ReadAsString());
					}
					else if (propertyName.Equals("CurrentHourOfDay"))
					{
						// ReadAsInt32 yields a nullable int, and .Value throws when the JSON value
						// is null; a JSON 14 is stored as 14.
						CurrentHourOfDay = jsonReader.ReadAsInt32().Value;
					}
					else
					{
						// Unknown keys are skipped whole, so an extra field in the data does not
						// stop parsing.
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
