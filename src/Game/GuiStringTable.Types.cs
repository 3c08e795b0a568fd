using System;
using Game.GameData;

namespace Game
{
	/// <summary>
	/// Names of the game's value types, read from the Gui rows named after them
	/// ("DamageType_Slash", "AttributeType_Might" ...).
	/// </summary>
	public static partial class GuiStringTable
	{
		/// <summary>
		/// The order the attributes are listed in on every screen.
		/// </summary>
		public static readonly AttributeType[] AttributeDisplayOrder = new AttributeType[]
		{
			AttributeType.Might,
			AttributeType.Constitution,
			AttributeType.Dexterity,
			AttributeType.Perception,
			AttributeType.Intellect,
			AttributeType.Resolve
		};

		public static int GetAttributeTypeID(AttributeType attribute)
		{
			return RowIndex("AttributeType_" + attribute);
		}

		public static string GetDamageTypeString(DamageType damageType)
		{
			return GetEnumText("DamageType_", damageType);
		}

		public static string GetHitTypeString(HitType hitType)
		{
			return GetEnumText("HitType_", hitType);
		}

		public static string GetRaceString(Race race, Gender gender)
		{
			return GetEnumText("Race_", race, gender);
		}

		public static string GetAttackRangeText(AttackRangeCategory range)
		{
			return GetEnumText("AttackRangeCategory_", range);
		}

		public static string GetAutoAttackTypeDesc(Enum autoAttackType)
		{
			return GetEnumText("AutoAttackTypeDesc_", autoAttackType);
		}

		public static DatabaseString GetDefenseTypeDatabaseString(DefenseType defenseType)
		{
			return new DatabaseString(StringTableType.Gui, RowIndex("DefenseType_" + defenseType));
		}

		public static DatabaseString GetDifficultyDatabaseString(GameDifficulty difficulty)
		{
			return new DatabaseString(StringTableType.Gui, RowIndex("GameDifficulty_" + difficulty));
		}

		/// <summary>
		/// Why the ability is not ready: the first reason set in the mask.
		/// </summary>
		public static string GetNotReadyString(int whyNotReady, Gender gender, CharacterClass abilityClass)
		{
			foreach (NotReadyValue value in Enum.GetValues(typeof(NotReadyValue)))
			{
				if ((whyNotReady & (1 << (int)value)) != 0)
				{
					return GetEnumText("NotReadyValue_", value, gender);
				}
			}
			return string.Empty;
		}

		/// <summary>
		/// The name of a script parameter value: a named record by its name, an enum value by its
		/// Gui row, anything else as written.
		/// </summary>
		public static string GetPlayerStatString(object value)
		{
			return GetStatString(value, Gender.Neuter);
		}

		public static string GetStatString(object value, Gender gender)
		{
			if (value == null)
			{
				return string.Empty;
			}
			IDisplayName displayName = value as IDisplayName;
			if (displayName != null)
			{
				return displayName.GetName(gender);
			}
			Enum enumValue = value as Enum;
			if (enumValue != null)
			{
				return GetEnumText(enumValue.GetType().Name + "_", enumValue, gender);
			}
			return value.ToString();
		}
	}
}
