/*
 * Keeps the on-screen list of recipe entries: a hidden template is cloned beside itself for each
 * added recipe, and m_Recipes tracks the clones for clearing, deselecting, renaming into order and
 * stepping the selection. Navigate reads and changes the selection held by the crafting manager's
 * recipe list and reports when a move would run past either end.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Game.UI
{
	public class UICraftingRecipeTable : MonoBehaviour
	{
		public UICraftingRecipe RootItem;
		[HideInInspector]
		public List<UICraftingRecipe> m_Recipes = new List<UICraftingRecipe>();

		public int Count {
			get {
				return m_Recipes == null ? 0 : m_Recipes.Count;
			}
		}

		void Start() {
			// The template stays inactive; only its clones, activated in AddRecipe, are shown.
			RootItem.gameObject.SetActive(false);
		}

		void OnDestroy() {
			ComponentUtils.NullOutObjectReferences(this);
		}

		//Add an entry for the given recipe to the table
		public void AddRecipe(Game.GameData.RecipeData recipe) {
			//Clone the recipe card
			UICraftingRecipe newRecipe = NGUITools.AddChild(RootItem.transform.parent.gameObject, RootItem.gameObject).GetComponent<UICraftingRecipe>();
			newRecipe.gameObject.SetActive(true);
			newRecipe.name = recipe.GetName();
			//Set the text to display the name of the recipe
			newRecipe.SetRecipe(recipe);
			//Add to our table
			m_Recipes.Add(newRecipe);
		}

		public void Clear() {			
			foreach (UICraftingRecipe item in m_Recipes) {
				ResourceManager.DestroyGameObject(item.gameObject);
			}
			m_Recipes.Clear();
		}

		public void ClearSelected() {
			foreach (UICraftingRecipe item in m_Recipes) {
				item.SetSelected(false);
			}
		}

		public void Sort() {
            for (int i = 0; i < m_Recipes.Count; i++) {
				// The index is zero-padded to three digits, so index 7 with display name "Sword"
				// gives "007_Sword", and names compare alphabetically in list order up to index
				// 999.
				m_Recipes[i].name = string.Format("{0:000}_{1}", i, m_Recipes[i].Recipe.DisplayName);
			}
		}

		public int Navigate(int dir) {
			int index = m_Recipes.IndexOf(UICraftingManager.Instance.RecipeList.SelectedRecipe);
			// If the selected entry is not in this table, nothing moves and 0 is returned.
			if (index < 0) {
				return 0;
			}
			if (dir < 0) {
				if (index <= 0) {
					return -1;
				}
				else {
					UICraftingManager.Instance.RecipeList.Select(m_Recipes[index + dir]);
					return 0;
				}
			}
			else if (dir > 0) {
				// With three entries, selected index 2 and dir 1, this returns 1 and leaves the
				// selection as is; -1 and 1 tell the caller which end was reached.
				if (index >= m_Recipes.Count - 1) {
					return 1;
				}
				else {
					UICraftingManager.Instance.RecipeList.Select(m_Recipes[index + dir]);
					return 0;
				}
			}
			return 0;
		}
    }
}
