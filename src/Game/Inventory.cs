using System;
using UnityEngine;
using Game.GameData;
using Onyx;

namespace Game
{
	/// <summary>
	/// A character's personal inventory. Its size is the character's inventory size when the
	/// object has CharacterStats.
	/// </summary>
	[Serializable]
	public class Inventory : BaseInventory
	{
		public static new readonly Guid TypeID = new Guid("5a0e3c8b-71d4-4b2f-8e69-c4f1d2a7b350");

		public override Guid GetTypeID()
		{
			return TypeID;
		}

		public override OnyxInt GetMaxItems()
		{
			CharacterStats characterStats = GetComponent<CharacterStats>();
			if (characterStats != null)
			{
				return characterStats.InventoryMaxSize;
			}
			return base.GetMaxItems();
		}

		/// <summary>
		/// Crafting ingredients are sent on to the stash instead of taking a party member's slots.
		/// </summary>
		public static bool IsRedirectIngredient(ItemGameData itemData)
		{
			return itemData != null && itemData.FilterType == ItemFilter.Ingredients;
		}
	}
}
