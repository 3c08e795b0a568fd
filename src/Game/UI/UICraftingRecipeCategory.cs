using System.Collections.Generic;
using UnityEngine;

namespace Game.UI
{
	/// <summary>
	/// A heading of the crafting recipe list; the recipes filed under it show while it is open.
	/// </summary>
	public class UICraftingRecipeCategory : MonoBehaviour
	{
		public TMPro.TextMeshPro Label;

		public readonly List<UICraftingRecipe> Recipes = new List<UICraftingRecipe>();

		public bool Expanded { get; private set; }

		public void SetExpanded(bool expanded)
		{
			Expanded = expanded;
			for (int i = 0; i < Recipes.Count; i++)
			{
				Recipes[i].gameObject.SetActive(expanded);
			}
		}

		private void OnClick()
		{
			SetExpanded(!Expanded);
		}
	}
}
