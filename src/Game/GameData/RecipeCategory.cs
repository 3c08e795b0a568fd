using System;
using System.Collections.Generic;
using Onyx;

namespace Game.GameData
{
	/// <summary>
	/// A group of recipes and the skill they need.
	/// </summary>
	public class RecipeCategory : GameDataObject
	{
		private static RecipeCategory s_empty;

		public static RecipeCategory Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new RecipeCategory();
					s_empty.InitEmptyGameDataObject();
				}
				return s_empty;
			}
		}

		public RecipeCategoryComponent RecipeCategoryComponent { get; private set; }

		public SkillValue SkillRequirement { get { return RecipeCategoryComponent.SkillRequirement; } }
		public int DisplayName { get { return RecipeCategoryComponent.DisplayName; } }

		/// <summary>
		/// A missing component falls back to its Empty, so the pass-throughs never read null.
		/// </summary>
		public override void AssignComponentLinks()
		{
			base.AssignComponentLinks();

			RecipeCategoryComponent = GetComponent(typeof(RecipeCategoryComponent)) as RecipeCategoryComponent;
			if (RecipeCategoryComponent == null)
			{
				RecipeCategoryComponent = Game.GameData.RecipeCategoryComponent.Empty;
			}
		}
	}
}
