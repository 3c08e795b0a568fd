using System;

namespace Game
{
	public static partial class StringTableManager
	{
		/// <summary>
		/// Raised after the language changed and the tables were dropped.
		/// </summary>
		public static event Action<Language> OnLanguageChanged;
	}
}
