namespace Game
{
	/// <summary>
	/// The game's language settings.
	/// </summary>
	public static class Localization
	{
		/// <summary>
		/// The language whose text and voice are loaded when no other is chosen.
		/// </summary>
		public const Language DefaultLanguage = Language.English;
	}
}
