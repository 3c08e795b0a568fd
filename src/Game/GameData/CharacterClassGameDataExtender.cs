namespace Game.GameData
{
	/// <summary>
	/// Helpers on lists of class records.
	/// </summary>
	public static class CharacterClassGameDataExtender
	{
		/// <summary>
		/// True when one of the records stands for the class.
		/// </summary>
		public static bool Contains(this CharacterClassGameData[] classes, CharacterClass characterClass)
		{
			for (int i = 0; i < classes.Length; ++i)
			{
				if ((CharacterClass)classes[i] == characterClass)
				{
					return true;
				}
			}
			return false;
		}
	}
}
