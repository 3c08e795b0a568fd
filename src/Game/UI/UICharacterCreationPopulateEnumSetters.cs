using System.Collections.Generic;
using System.Collections.ObjectModel;
using Game.GameData;
using Onyx;
using UnityEngine;

namespace Game.UI
{
	/// <summary>
	/// Makes one UICharacterCreationEnumSetter for each value of its type: the genders, the races,
	/// the subraces of the character's race, the body types, or the cultures. The page fills it
	/// when it is shown.
	/// </summary>
	public class UICharacterCreationPopulateEnumSetters : UIPopulator
	{
		public UICharacterCreationEnumSetter.EnumType Type;

		/// <summary>
		/// Rebuilds the setters for the character. For subraces, raceFilter names the race whose
		/// subraces are listed; Race.None lists those of the character's race.
		/// </summary>
		public void Initialize(CharacterCreationCharacter character, Race raceFilter)
		{
			Populate(0);
			switch (Type)
			{
				case UICharacterCreationEnumSetter.EnumType.Gender:
					AddSetter((int)Gender.Male, null);
					AddSetter((int)Gender.Female, null);
					break;

				case UICharacterCreationEnumSetter.EnumType.Race:
				case UICharacterCreationEnumSetter.EnumType.BodyType:
					ReadOnlyCollection<RaceGameData> races = CustomGameDataLookup.GetAllRaces();
					for (int i = 0; i < races.Count; i++)
					{
						AddSetter((int)races[i].Type, null);
					}
					break;

				case UICharacterCreationEnumSetter.EnumType.Subrace:
					Race race = raceFilter;
					if (race == Race.None && character != null && character.Race != null)
					{
						race = character.Race.Type;
					}
					List<SubraceGameData> subraces = new List<SubraceGameData>();
					ResourceManager.GetGameDataObjects(subraces);
					for (int i = 0; i < subraces.Count; i++)
					{
						if (subraces[i].Race != null && subraces[i].Race.Type == race)
						{
							AddSetter((int)subraces[i].Type, null);
						}
					}
					break;

				case UICharacterCreationEnumSetter.EnumType.Culture:
					List<CultureGameData> cultures = new List<CultureGameData>();
					ResourceManager.GetGameDataObjects(cultures);
					for (int i = 0; i < cultures.Count; i++)
					{
						AddSetter(0, cultures[i]);
					}
					break;
			}
		}

		private void AddSetter(int value, CultureGameData culture)
		{
			UICharacterCreationEnumSetter setter = ActivateClone<UICharacterCreationEnumSetter>();
			if (setter != null)
			{
				setter.Initialize(Type, value, culture);
			}
		}
	}
}
