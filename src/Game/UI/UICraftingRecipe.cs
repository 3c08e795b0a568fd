/*
 * One entry in the crafting recipe list: it shows a recipe's name, forwards clicks on its collider
 * to the crafting manager's recipe list for selection, and colours its label as selected, white
 * when the recipe can be made for the manager's current enchant target, or disabled otherwise.
 */
using UnityEngine;

namespace Game.UI
{
	public class UICraftingRecipe : MonoBehaviour
	{
		public TMPro.TextMeshPro Label;
		public GameObject Collider;
		[HideInInspector]
		public UICraftingRecipeCategory UICategory;

		public Game.GameData.RecipeData Recipe { get; private set; }

		void Start() {
			// Without an assigned collider no click handler is hooked, so the entry can only be
			// selected through code.
			if (Collider) {
				UIEventListener.Get(Collider).onClick += OnClick;
			}
		}

		void OnClick(GameObject go) {
			UICraftingManager.Instance.RecipeList.Select(this);
		}

		public void SetSelected(bool val) {
			if (val) {
				Label.color = UICraftingManager.Instance.ColorSelected;
			}
			else {
				UpdateLabelColoring();
			}
		}

		public void SetRecipe(Game.GameData.RecipeData recipe, UICraftingRecipeCategory cat) {
			UICategory = cat;
			Recipe = recipe;
			Label.text = recipe.GetName();
			SetSelected(false);
		}

		public void SetRecipe(Game.GameData.RecipeData recipe) {
			UICategory = null;
			Recipe = recipe;
			Label.text = recipe.GetName();
			SetSelected(false);
		}

		/// <summary>
		/// Reads Recipe, so a SetRecipe overload must run before SetSelected(false) is called.
		/// </summary>
		void UpdateLabelColoring() {
			if (Recipe.CanCreate(UICraftingManager.Instance.EnchantTarget)) {
				Label.color = Color.white;
			}
			else {
				Label.color = UICraftingManager.Instance.ColorDisabled;
			}
		}
	}
}
