/*
 * Creates item mod instances from their game data, derives a mod's cost value from global
 * settings, and tells whether a mod is a quality enchant; Allocate logs an error and returns null
 * for null data.
 */
using UnityEngine;

using Game.GameData;

using Onyx;

namespace Game
{
	public static class ItemModManager
	{
		public static readonly OnyxInt MaximumModValue = OnyxInt.PositiveInfinity;

		public static ItemMod Allocate(ItemModGameData itemGameData)
		{
			if (itemGameData == null)
			{
				Debug.LogError("Attempting to allocate an ItemModInstance with a null game data object.");
				return null;
			}

			ItemMod itemMod = new ItemMod();
			itemMod.ItemModData = itemGameData;
			return itemMod;
		}

		public static int GetModValue(ItemMod itemMod, bool twoHandedItem)
		{
			// Cost times the global mod multiplier, times the two-handed multiplier only for
			// two-handed items, truncated by the int cast: cost 10, multiplier 1.5, two-handed 2
			// gives 30.
			return (int)(itemMod.ItemModData.Cost * GlobalGameSettingsGameData.Instance.ItemModCostMultiplier
				* (
						twoHandedItem
						? GlobalGameSettingsGameData.Instance.TwoHandedCostMultiplier
						: 1f
						)
				);
		}

		public static bool IsModQualityMod(ItemModGameData itemMod)
		{
			return itemMod.EnchantCategory == EnchantCategory.Quality;
		}
	}
}
