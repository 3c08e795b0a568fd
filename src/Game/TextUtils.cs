using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using Onyx;

namespace Game
{
	/// <summary>
	/// Text building for stat blocks and tooltips: joining parts, signed bonuses, percentages,
	/// distances, and a stat breakdown's value linked to its breakdown tooltip.
	/// </summary>
	public static partial class TextUtils
	{
		public static CultureInfo CurrentCulture
		{
			get { return CultureInfo.CurrentCulture; }
		}

		/// <summary>
		/// Joins the non-empty parts with the separator, so joining onto an empty string adds no
		/// leading separator.
		/// </summary>
		public static string Join(string separator, params string[] parts)
		{
			return Join(separator, parts, true, false);
		}

		/// <summary>
		/// Joins the items with the separator; skipEmpty leaves out null and empty items, trim
		/// trims each item first.
		/// </summary>
		public static string Join(string separator, IEnumerable<string> items, bool skipEmpty, bool trim)
		{
			StringBuilder builder = new StringBuilder();
			foreach (string item in items)
			{
				string text = (trim && item != null) ? item.Trim() : item;
				if (skipEmpty && string.IsNullOrEmpty(text))
				{
					continue;
				}
				if (builder.Length > 0)
				{
					builder.Append(separator);
				}
				builder.Append(text);
			}
			return builder.ToString();
		}

		public static string FuncJoin<T>(Func<T, string> func, IEnumerable<T> items, string separator, bool skipEmpty = false)
		{
			List<string> texts = new List<string>();
			foreach (T item in items)
			{
				texts.Add(func(item));
			}
			return Join(separator, texts, skipEmpty, false);
		}

		/// <summary>
		/// A bonus with its sign, e.g. "+3" or "-1.5".
		/// </summary>
		public static string NumberBonus(float value, string format = "#0.#")
		{
			string number = System.Math.Abs(value).ToString(format, CurrentCulture);
			return (value < 0f ? "-" : "+") + number;
		}

		/// <summary>
		/// A multiplier as a signed percentage, e.g. 1.2 as "+20%" and 0.75 as "-25%".
		/// </summary>
		public static string MultiplierAsPercentBonus(float multiplier)
		{
			return NumberBonus((multiplier - 1f) * 100f, "#0") + "%";
		}

		/// <summary>
		/// A ratio as a percentage, e.g. 0.35 as "35%".
		/// </summary>
		public static string RatioAsPercent(float ratio)
		{
			return (ratio * 100f).ToString("#0", CurrentCulture) + "%";
		}

		/// <summary>
		/// A distance in meters, with the meters format of row 1533 (as StatBreakdown's meters).
		/// </summary>
		public static string FormatDistance(float meters)
		{
			return GuiStringTable.Format(1533, meters.ToString("#0.#", CurrentCulture));
		}

		/// <summary>
		/// 0 as "A", 25 as "Z", 26 as "AA".
		/// </summary>
		public static string IndexToAlphabet(int index)
		{
			string result = string.Empty;
			++index;
			while (index > 0)
			{
				--index;
				result = (char)('A' + index % 26) + result;
				index /= 26;
			}
			return result;
		}

		/// <summary>
		/// An icon that opens the record's tooltip.
		/// </summary>
		public static string GetTooltippedIcon(string spriteName, IAbilityTooltipContent content)
		{
			DataObject dataObject = (DataObject)content;
			return TextTagging.CreateLinkText(TextTagging.LinkProtocol.GameData, dataObject.ID.ToString(), TextTagging.CreateSpriteTag(spriteName));
		}
	}
}
