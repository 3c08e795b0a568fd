using System;
using Game.GameData;
using Onyx;

namespace Game.UI
{
	/// <summary>
	/// Formats characters in strings: "{0}" or "{0:Name}" gives the character's name for its
	/// gender, "{0:Level}" its level; the other stat names (IndexableStat) are read from a
	/// character's game data, or for a live character its health, accuracy, defenses, armor rating
	/// and attributes from its stats. Arguments that are not characters are formatted as usual.
	/// </summary>
	public class CharacterFormatProvider : IFormatProvider, ICustomFormatter
	{
		public static readonly CharacterFormatProvider Instance = new CharacterFormatProvider();

		private static readonly string[] s_statNames = Enum.GetNames(typeof(IndexableStat));

		public object GetFormat(Type formatType)
		{
			return formatType == typeof(ICustomFormatter) ? this : null;
		}

		public string Format(string format, object arg, IFormatProvider formatProvider)
		{
			IDisplayName character = arg as IDisplayName;
			if (character == null || !(arg is IHasCharacterClasses))
			{
				IFormattable formattable = arg as IFormattable;
				if (formattable != null)
				{
					return formattable.ToString(format, null);
				}
				return arg != null ? arg.ToString() : string.Empty;
			}

			IndexableStat stat = IndexableStat.Name;
			if (!string.IsNullOrEmpty(format))
			{
				stat = IndexableStat.None;
				for (int i = 0; i < s_statNames.Length; ++i)
				{
					if (StringUtility.EqualOrdinal(s_statNames[i], format.Trim(), ignoreCase: true))
					{
						stat = (IndexableStat)i;
						break;
					}
				}
			}

			switch (stat)
			{
				case IndexableStat.Name:
					IGender gendered = arg as IGender;
					return character.GetName(gendered != null ? gendered.Gender : Gender.Neuter);
				case IndexableStat.Level:
					return ((IHasCharacterClasses)arg).GetCharacterLevel().ToString();
			}

			CharacterStatsGameData data = arg as CharacterStatsGameData;
			if (data != null && stat != IndexableStat.None)
			{
				object value = data.GetPropertyByIndex(stat);
				return value != null ? value.ToString() : string.Empty;
			}
			CharacterStats stats = arg as CharacterStats;
			if (stats != null)
			{
				// A live character's stats are its current totals.
				switch (stat)
				{
					case IndexableStat.Health:
						return stats.GetMaxHealth().ToString("#0");
					case IndexableStat.Accuracy:
						return stats.CalculateAccuracy().ToString();
					case IndexableStat.Deflection:
						return stats.CalculateDefense(DefenseType.Deflect).ToString();
					case IndexableStat.Fortitude:
						return stats.CalculateDefense(DefenseType.Fortitude).ToString();
					case IndexableStat.Reflexes:
						return stats.CalculateDefense(DefenseType.Reflex).ToString();
					case IndexableStat.Will:
						return stats.CalculateDefense(DefenseType.Will).ToString();
					case IndexableStat.ArmorRating:
						return stats.CalculateArmorRating(DamageType.All).ToString("#0");
					case IndexableStat.Might:
					case IndexableStat.Constitution:
					case IndexableStat.Dexterity:
					case IndexableStat.Perception:
					case IndexableStat.Intellect:
					case IndexableStat.Resolve:
						return stats.CalculateAttribute((AttributeType)Enum.Parse(typeof(AttributeType), stat.ToString())).ToString();
				}
			}
			UnityEngine.Debug.LogError("Format parameter '" + format + "' not recognized.");
			return string.Empty;
		}
	}
}
