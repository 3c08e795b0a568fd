using Game.GameData;

namespace Game
{
	public static partial class StringTableManager
	{
		/// <summary>
		/// The display name of a character, in the form for the gender.
		/// </summary>
		public static string GetCharacterName(CharacterStatsGameData characterData, Gender gender)
		{
			return characterData.GetDisplayName(gender);
		}
	}
}
