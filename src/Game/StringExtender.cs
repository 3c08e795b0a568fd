namespace Game
{
	/// <summary>
	/// String helpers: a looked-up format string fills its own placeholders.
	/// </summary>
	public static class StringExtender
	{
		/// <summary>
		/// string.Format with this string as the format.
		/// </summary>
		public static string Format(this string format, params object[] args)
		{
			return string.Format(format, args);
		}
	}
}
