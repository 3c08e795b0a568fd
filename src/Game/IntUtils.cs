using System.Globalization;

namespace Game
{
	/// <summary>
	/// Number text for the player (current culture) and for data and paths (invariant culture).
	/// </summary>
	public static class IntUtils
	{
		public static string ToStringLocal(this int value)
		{
			return value.ToString(CultureInfo.CurrentCulture);
		}

		public static string ToStringLocal(this int value, string format)
		{
			return value.ToString(format, CultureInfo.CurrentCulture);
		}

		public static string ToStringInvariant(this int value)
		{
			return value.ToString(CultureInfo.InvariantCulture);
		}

		public static string ToStringInvariant(this int value, string format)
		{
			return value.ToString(format, CultureInfo.InvariantCulture);
		}

		public static int ParseInvariant(string text)
		{
			return int.Parse(text, CultureInfo.InvariantCulture);
		}
	}
}
