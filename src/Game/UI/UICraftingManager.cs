using System.Collections.Generic;
using Game.GameData;
using UnityEngine;

namespace Game.UI
{
	/// <summary>
	/// The crafting window. In crafting mode it lists the recipes that make items; in enchanting
	/// mode those that change an item (EnchantTarget). Only recipes visible at the window's
	/// crafting location are listed; a recipe that cannot be made now is drawn disabled.
	/// </summary>
	public class UICraftingManager : UISingletonHudWindow<UICraftingManager>
	{
		public UICraftingRecipeList RecipeList;

		[Tooltip("The button that makes the selected recipe (on the enchanted item, when enchanting).")]
		public UIMultiSpriteImageButton CreateButton;

		public Color ColorSelected = Color.yellow;

		public Color ColorDisabled = Color.gray;

		[Tooltip("Where this crafting happens; recipes bound to another location are hidden.")]
		public CraftingLocation Location = CraftingLocation.None;

		private bool m_enchantMode;

		private Item m_enchantTarget;

		private int m_craftableCount = -1;

		private int m_enchantingCount = -1;

		/// <summary>
		/// Set when the party's items change, so the counts of makeable recipes are worked out
		/// again the next time they are asked for.
		/// </summary>
		public bool NeedsRecache { get; set; }

		private static readonly List<RecipeData> s_recipeBuffer = new List<RecipeData>();

		/// <summary>
		/// The item being enchanted.
		/// </summary>
		public Item EnchantTarget
		{
			get
			{
				return m_enchantTarget;
			}
			set
			{
				m_enchantTarget = value;
				m_enchantingCount = -1;
			}
		}

		/// <summary>
		/// The item a recipe tooltip describes while it is hovered.
		/// </summary>
		public Item EnchantTooltipTarget { get; set; }

		public bool EnchantMode
		{
			get
			{
				return m_enchantMode;
			}
			set
			{
				m_enchantMode = value;
				if (WindowActive())
				{
					Reload();
				}
			}
		}

		/// <summary>
		/// The recipes listed in the mode: visible here, and changing an item exactly when
		/// enchanting.
		/// </summary>
		public List<RecipeData> GetRecipes(bool enchanting)
		{
			List<RecipeData> recipes = new List<RecipeData>();
			s_recipeBuffer.Clear();
			ResourceManager.GetGameDataObjects(s_recipeBuffer);
			for (int i = 0; i < s_recipeBuffer.Count; i++)
			{
				RecipeData recipe = s_recipeBuffer[i];
				if (recipe.DoesModifyItem() == enchanting && recipe.IsVisible(Location))
				{
					recipes.Add(recipe);
				}
			}
			return recipes;
		}

		/// <summary>
		/// How many crafting recipes can be made now.
		/// </summary>
		public int GetCraftableCount()
		{
			Recache();
			if (m_craftableCount < 0)
			{
				m_craftableCount = CountCraftable();
			}
			return m_craftableCount;
		}

		private int CountCraftable()
		{
			int count = 0;
			foreach (RecipeData recipe in GetRecipes(false))
			{
				if (recipe.CanCreate())
				{
					count++;
				}
			}
			return count;
		}

		/// <summary>
		/// How many enchanting recipes can be applied to the item being enchanted (all the
		/// visible ones while no item is picked).
		/// </summary>
		public int GetEnchantingCount()
		{
			Recache();
			if (m_enchantingCount < 0)
			{
				m_enchantingCount = CountEnchanting();
			}
			return m_enchantingCount;
		}

		private void Recache()
		{
			if (NeedsRecache)
			{
				NeedsRecache = false;
				m_craftableCount = -1;
				m_enchantingCount = -1;
			}
		}

		private int CountEnchanting()
		{
			List<RecipeData> recipes = GetRecipes(true);
			if (EnchantTarget == null)
			{
				return recipes.Count;
			}
			int count = 0;
			foreach (RecipeData recipe in recipes)
			{
				if (recipe.CanCreate(EnchantTarget))
				{
					count++;
				}
			}
			return count;
		}

		protected override void OnyxAwake()
		{
			base.OnyxAwake();
			CreateButton.onClick += OnCreateClick;
		}

		private void OnCreateClick(GameObject sender)
		{
			UICraftingRecipe selected = RecipeList.SelectedRecipe;
			if (selected != null && selected.Recipe.Create(m_enchantMode ? EnchantTarget : null))
			{
				Reload();
			}
		}

		public void Reload()
		{
			if (RecipeList != null)
			{
				RecipeList.Load(GetRecipes(m_enchantMode));
			}
		}

		protected override void Show()
		{
			base.Show();
			NeedsRecache = true;
			Reload();
		}

		protected override bool Hide(bool forced)
		{
			EnchantTooltipTarget = null;
			return base.Hide(forced);
		}
	}
}
