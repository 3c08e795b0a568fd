/*
 * Thin wrappers over the framework's string methods that turn a case flag into an ordinal
 * comparison mode or fix the format provider, so callers don't spell these out each time.
 */
using System;
using System.Globalization;

namespace Onyx
{
	/// <summary>
	/// Ordinal string comparisons and formatting in the current culture.
	/// </summary>
	public static class StringUtility
	{
		public static bool EqualOrdinal(string a, string b, bool ignoreCase = false)
		{
			return string.Equals(a, b, ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal);
		}

		public static int CompareOrdinal(string a, string b, bool ignoreCase = false)
		{
			return string.Compare(a, b, ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal);
		}

		public static bool Contains(string text, string value, StringComparison comparison)
		{
			// A null text returns false instead of reaching IndexOf.
			return text != null && text.IndexOf(value, comparison) >= 0;
		}

		public static string Format(string format, params object[] args)
		{
			return string.Format(CultureInfo.CurrentCulture, format, args);
		}

		/// <summary>
		/// Same formatting, but the caller chooses the provider instead of the current culture.
		/// </summary>
		public static string Format(IFormatProvider provider, string format, params object[] args)
		{
			return string.Format(provider, format, args);
		}
	}
}
