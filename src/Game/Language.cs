namespace Game
{
	/// <summary>
	/// The languages the game's text and voice come in. The name is also the language's folder
	/// under each package's localized and manifest folders.
	/// </summary>
	public enum Language
	{
		English,
		French,
		German,
		Italian,
		Spanish,
		Polish,
		Russian,
		Portuguese,
		Korean,
		Japanese,
		Chinese,
	}
}
