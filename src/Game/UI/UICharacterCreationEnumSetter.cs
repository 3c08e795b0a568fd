using Game.GameData;
using Onyx;
using TMPro;
using UnityEngine;

namespace Game.UI
{
	/// <summary>
	/// Toggle that gives the character one value of a basic choice: its gender, race, subrace, body
	/// type or culture. A culture is only held as pending until Next is pressed on its page. The
	/// static setters are shared with the other setters that write these values.
	/// </summary>
	public class UICharacterCreationEnumSetter : UICharacterCreationToggleSetter
	{
		public enum EnumType
		{
			Gender,
			Race,
			Subrace,
			BodyType,
			Culture,
		}

		/// <summary>
		/// The culture picked on the culture page, written to the character when Next is pressed.
		/// </summary>
		public static CultureGameData s_PendingCulture;

		public EnumType Type;

		[Tooltip("The enum value this setter stands for (Gender, Race, Subrace or body type Race).")]
		public int Value;

		[Tooltip("The culture this setter stands for, for the Culture type.")]
		public CultureGameData Culture;

		[SerializeField]
		private TextMeshPro m_label;

		/// <summary>
		/// Sets the value this setter stands for and shows its name.
		/// </summary>
		public void Initialize(EnumType type, int value, CultureGameData culture)
		{
			Type = type;
			Value = value;
			Culture = culture;
			if (m_label)
			{
				m_label.text = GetDisplayName();
			}
			UpdateButtonVisuals();
		}

		private string GetDisplayName()
		{
			switch (Type)
			{
				case EnumType.Gender:
					GenderGameData gender = CustomGameDataLookup.GetGenderDataObject((Gender)Value);
					return DataObject.IsNullOrEmpty(gender) ? ((Gender)Value).ToString() : gender.GetDisplayName();
				case EnumType.Race:
				case EnumType.BodyType:
					RaceGameData race = CustomGameDataLookup.GetRaceGameDataObject((Race)Value);
					return DataObject.IsNullOrEmpty(race) ? ((Race)Value).ToString() : race.GetDisplayName();
				case EnumType.Subrace:
					SubraceGameData subrace = CustomGameDataLookup.GetSubraceGameDataObject((Subrace)Value);
					return DataObject.IsNullOrEmpty(subrace) ? ((Subrace)Value).ToString() : subrace.GetDisplayName();
				case EnumType.Culture:
					return DataObject.IsNullOrEmpty(Culture) ? string.Empty : Culture.GetDisplayName();
			}
			return string.Empty;
		}

		public override void Set()
		{
			switch (Type)
			{
				case EnumType.Gender:
					SetGender(Owner, (Gender)Value);
					break;
				case EnumType.Race:
					SetRace(Owner, (Race)Value);
					break;
				case EnumType.Subrace:
					SetSubRace(Owner, (Subrace)Value);
					break;
				case EnumType.BodyType:
					SetBodyType(Owner, (Race)Value);
					break;
				case EnumType.Culture:
					s_PendingCulture = Culture;
					Owner.SignalValueChanged(ValueType.Culture);
					break;
			}
		}

		protected override bool GetIsSelected()
		{
			CharacterCreationCharacter character = m_character;
			if (character == null)
			{
				return false;
			}
			switch (Type)
			{
				case EnumType.Gender:
					return character.Gender != null && (int)character.Gender.GenderComponent.Type == Value;
				case EnumType.Race:
					return character.Race != null && (int)character.Race.Type == Value;
				case EnumType.Subrace:
					return (int)character.Subrace == Value;
				case EnumType.BodyType:
					return (int)character.RacialBodyType == Value;
				case EnumType.Culture:
					return !DataObject.IsNullOrEmpty(Culture) && (s_PendingCulture == Culture || (s_PendingCulture == null && character.Culture == Culture));
			}
			return false;
		}

		/// <summary>
		/// Gives the character the gender and its default look.
		/// </summary>
		public static void SetGender(UICharacterCreationController owner, Gender gender)
		{
			CharacterCreationCharacter character = UICharacterCreationManager.Instance.ActiveCharacter;
			character.Gender = CustomGameDataLookup.GetGenderDataObject(gender);
			character.SetDefaultAppearance();
			owner.SignalValueChanged(ValueType.Gender);
		}

		/// <summary>
		/// Gives the character the race, its body type, the subrace last picked for it, and the
		/// default look.
		/// </summary>
		public static void SetRace(UICharacterCreationController owner, Race race)
		{
			CharacterCreationCharacter character = UICharacterCreationManager.Instance.ActiveCharacter;
			character.Race = CustomGameDataLookup.GetRaceGameDataObject(race);
			character.RacialBodyType = race;
			character.Subrace = UICharacterCreationManager.Instance.GetLastPickedSubraceForRace(race);
			character.SetDefaultAppearance();
			owner.SignalValueChanged(ValueType.Race);
			owner.SignalValueChanged(ValueType.Subrace);
		}

		public static void SetSubRace(UICharacterCreationController owner, Subrace subrace)
		{
			CharacterCreationCharacter character = UICharacterCreationManager.Instance.ActiveCharacter;
			character.Subrace = subrace;
			character.SetDefaultAppearance();
			owner.SignalValueChanged(ValueType.Subrace);
		}

		public static void SetBodyType(UICharacterCreationController owner, Race bodyType)
		{
			CharacterCreationCharacter character = UICharacterCreationManager.Instance.ActiveCharacter;
			character.RacialBodyType = bodyType;
			owner.SignalValueChanged(ValueType.BodyType);
		}
	}
}
