using Game.GameData;

namespace Game
{
	public partial class CharacterStats
	{
		/// <summary>
		/// The power points the character has gained in the class; 0 for a class it does not have.
		/// </summary>
		public int GetClassPowerPoints(CharacterClass characterClass)
		{
			CharacterClassLevelData levelData;
			if (m_allClassLevelData.TryGetValue(characterClass, out levelData))
			{
				return levelData.GetClassPowerPoints();
			}
			return 0;
		}
	}
}
