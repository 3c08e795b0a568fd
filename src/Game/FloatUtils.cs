using System.Globalization;

namespace Game
{
	/// <summary>
	/// Number text for the player, in the current culture.
	/// </summary>
	public static class FloatUtils
	{
		public static string ToStringLocal(this float value, string format)
		{
			return value.ToString(format, CultureInfo.CurrentCulture);
		}
	}
}
