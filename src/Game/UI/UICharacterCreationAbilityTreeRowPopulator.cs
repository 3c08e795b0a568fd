/*
 * Creates one background row per power level, from 0 through maxPowerLevel inclusive, and gives
 * each the character level at which that power level is reached.
 */
using UnityEngine;
using Game.GameData;
namespace Game.UI
{
	[ClassTooltip("Populates background rows for each power level in the Character Creation ability tree.")]
	public class UICharacterCreationAbilityTreeRowPopulator : UIPopulator 
	{
		public void Set(int maxPowerLevel, int currentPowerLevel, bool newPowerLevel, bool isMulticlassed)
		{
			for(int i = 0; i <= maxPowerLevel; ++i)
			{
				int classLevel = CharacterProgressionGameData.Instance.PowerLevelIncreasesAtWhatCharacterLevel(i,isMulticlassed);

				var newRow = ActivateClone<UICharacterCreationAbilityTreeBackgroundRow>();
				// Only multiclassed characters get locked rows, and only at power levels 8 and 9.
				newRow.Set(i, currentPowerLevel, newPowerLevel, isMulticlassed && (i == 9 || i == 8), isMulticlassed, classLevel);
			}
		}
	}
}
