using System.Globalization;
using Game.GameData;
using Onyx;

namespace Game
{
	/// <summary>
	/// The strings of the Gui string table, by ID or by row name, and the small phrases built from
	/// them. Format fills a string's {0}.. placeholders in the current culture.
	///
	/// The named IDs below (Index, Strings, Token, StringTableDefs.UIKeys) are rows of the Gui
	/// table kept apart from the numbered rows the code asks for directly (90001 and up).
	/// </summary>
	public static partial class GuiStringTable
	{
		public enum Index
		{
			No_NA = 90001,
			IMMUNE,
			InlineRange,
			ADDED_COLOR_TO_NAME,
			AdditiveBonus_Level,
			BESTIARY_SECTION_UNKNOWN,
			STATUS_EFFECT_MESSAGE_RESISTED,
			Comma,
			Money,
			RightClickForDetails,
			HoldShiftForMore,
			AlreadyUpgradedAbility,
			AlreadyHaveAbility
		}

		public enum Strings
		{
			CharacterSheetLabelNone = 90101,
			CharacterSheetLabelNoneDesc,
			CharacterSheetNoAIPreference,
			CharacterBehaviorSelectionTitle
		}

		public enum Token
		{
			MenuBrackets = 90201,
			ClassHybridHUDString
		}

		public static class StringTableDefs
		{
			public enum UIKeys
			{
				CLASS_LEVEL_LEVEL_ABBR = 90301
			}
		}

		public static string GetText(int id)
		{
			return StringTableManager.GetText(StringTableType.Gui, id);
		}

		public static string GetText(int id, Gender gender)
		{
			return StringTableManager.GetText(StringTableType.Gui, id, gender);
		}

		public static string GetText(Index index)
		{
			return GetText((int)index);
		}

		public static string GetText(Strings key)
		{
			return GetText((int)key);
		}

		/// <summary>
		/// The text as written in the table, with its glossary links kept.
		/// </summary>
		public static string GetTextWithLinks(int id)
		{
			return GetText(id);
		}

		public static string GetTextWithLinks(int id, Gender gender)
		{
			return GetText(id, gender);
		}

		public static string Format(int id, params object[] args)
		{
			return StringUtility.Format(GetText(id), args);
		}

		public static string Format(Gender gender, int id, params object[] args)
		{
			return StringUtility.Format(GetText(id, gender), args);
		}

		public static string Format(Index index, params object[] args)
		{
			return Format((int)index, args);
		}

		public static string Format(Strings key, params object[] args)
		{
			return Format((int)key, args);
		}

		public static string Format(Token token, params object[] args)
		{
			return Format((int)token, args);
		}

		/// <summary>
		/// The ID of the Gui row with the name, or -1.
		/// </summary>
		public static int RowIndex(string rowName)
		{
			return StringTableManager.GetRowIndex(StringTableType.Gui, rowName);
		}

		/// <summary>
		/// The list separator of the current language (", " in English).
		/// </summary>
		public static string Comma()
		{
			return GetText(Index.Comma);
		}

		/// <summary>
		/// A duration in seconds, written with the seconds format of row 211 (as StatBreakdown's
		/// seconds values are).
		/// </summary>
		public static string Seconds(float seconds)
		{
			return Format(211, seconds.ToString("#0.0", CultureInfo.CurrentCulture));
		}

		public static string FormatMoney(int amount)
		{
			return Format(Index.Money, amount.ToString("N0", CultureInfo.CurrentCulture));
		}

		public static string RightClickForDetails()
		{
			return GetText(Index.RightClickForDetails);
		}

		public static string HoldShiftForMore()
		{
			return GetText(Index.HoldShiftForMore);
		}

		public static string AlreadyUpgradedAbility()
		{
			return GetText(Index.AlreadyUpgradedAbility);
		}

		public static string AlreadyHaveAbility()
		{
			return GetText(Index.AlreadyHaveAbility);
		}

		/// <summary>
		/// The text of the Gui row named prefix + value (e.g. "DamageType_Slash"), or the value's
		/// own name when the table has no such row.
		/// </summary>
		public static string GetEnumText(string prefix, System.Enum value, Gender gender = Gender.Neuter)
		{
			int id = RowIndex(prefix + value.ToString());
			return (id >= 0) ? GetText(id, gender) : value.ToString();
		}
	}
}
