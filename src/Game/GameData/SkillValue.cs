using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Onyx;

namespace Game.GameData
{
	/// <summary>
	/// A skill and the rank in it that something needs.
	/// </summary>
	public class SkillValue : GameDataStructure
	{
		public SkillValue()
		{
		}

		public SkillGameData Skill { get; private set; }
		public Guid SkillID { get; private set; }
		public int Value { get; private set; }

		/// <summary>
		/// True when there is no skill to meet, or the character's skill reaches Value.
		/// </summary>
		public bool IsSkillEnough(CharacterStats character)
		{
			if (DataObject.IsNullOrEmpty(Skill))
			{
				return true;
			}
			return character.CalculateSkill(Skill) >= Value;
		}

		/// <summary>
		/// As IsSkillEnough, but counting the assist points the party gives.
		/// </summary>
		public bool IsSkillEnoughWithAssists(CharacterStats character)
		{
			if (DataObject.IsNullOrEmpty(Skill))
			{
				return true;
			}
			return character.CalculateSkillWithAssists(Skill) >= Value;
		}

		public override void UpdateReferences(IGameDataProvider gameDataManager)
		{
			Skill = gameDataManager.GetGameDataObject(SkillID) as SkillGameData;
			if (Skill == null)
			{
				Skill = SkillGameData.Empty;
			}
		}

		protected override void InitEmptyComponent()
		{
			Skill = SkillGameData.Empty;
		}

		public override void Parse(JsonTextReader jsonReader)
		{
			while (jsonReader.Read())
			{
				if (jsonReader.TokenType == JsonToken.PropertyName)
				{
					string propertyName = jsonReader.Value as string;
					if (propertyName.Equals("SkillID"))
					{
						SkillID = new Guid(jsonReader.ReadAsString());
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
