using System;

namespace Game
{
	public static partial class StringTableManager
	{
		/// <summary>
		/// Raised after the language changed and the tables were dropped.
		/// </summary>
		public static event Action<Language> OnLanguageChanged;

		public static void ChangeLanguage(Language language, string languageFolder)
		{
			LanguageFolder = languageFolder;
			if (OnLanguageChanged != null)
			{
				OnLanguageChanged(language);
			}
		}
	}
}
