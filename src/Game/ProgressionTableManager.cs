/*
 * Finds a class's progression table by a linear scan of the configured class tables, returning the
 * first match.
 */
using Game.GameData;
using Onyx;
using UnityEngine;

namespace Game
{
	public static class ProgressionTableManager
	{
		public static GameData.ClassProgressionTableGameData GetClassProgressionTable(CharacterClass characterClass)
		{
			var classTables = ProgressionTableManagerGameData.Instance.ClassTables;

			for (int i = 0; i < classTables.Length; i++)
			{
				if (classTables[i].CharacterClass == characterClass)
					return classTables[i].Table;
			}

			// When no class matches, this shared empty table is returned rather than null.
			return ClassProgressionTableGameData.Empty;
		}
	}
}
