using System.Collections.Generic;
using Game.GameData;

namespace Game
{
	/// <summary>
	/// Whatever holds levels in character classes: a character, its game data, a character being
	/// created.
	/// </summary>
	public interface IHasCharacterClasses
	{
		Dictionary<CharacterClass, CharacterClassLevelData> GetAllClassLevelData();
	}
}
