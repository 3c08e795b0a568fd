using System.Collections.Generic;
using Game.GameData;
using UnityEngine;

namespace Game.UI
{
	/// <summary>
	/// The recipe list of the crafting window: the visible recipes, crafting ones or enchanting
	/// ones, in a table, and the one recipe selected among them.
	/// </summary>
	public class UICraftingRecipeList : MonoBehaviour
	{
		public UICraftingRecipeTable Table;

		public UICraftingRecipe SelectedRecipe { get; private set; }

		/// <summary>
		/// Called with the recipe entry whenever another one is selected.
		/// </summary>
		public event System.Action<UICraftingRecipe> OnSelectionChanged;

		public void Select(UICraftingRecipe recipe)
		{
			if (SelectedRecipe != null)
			{
				SelectedRecipe.SetSelected(false);
			}
			SelectedRecipe = recipe;
			if (SelectedRecipe != null)
			{
				SelectedRecipe.SetSelected(true);
			}
			if (OnSelectionChanged != null)
			{
				OnSelectionChanged(recipe);
			}
		}

		/// <summary>
		/// Lists the recipes again: the table is refilled, sorted, and the first entry selected.
		/// </summary>
		public void Load(IList<RecipeData> recipes)
		{
			SelectedRecipe = null;
			if (Table == null)
			{
				return;
			}
			Table.Clear();
			for (int i = 0; i < recipes.Count; i++)
			{
				Table.AddRecipe(recipes[i]);
			}
			Table.Sort();
			if (Table.m_Recipes.Count > 0)
			{
				Select(Table.m_Recipes[0]);
			}
		}
	}
}
