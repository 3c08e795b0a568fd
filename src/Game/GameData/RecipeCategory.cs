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
		public const string DataTypeID = "9c1e3a5b-7d2f-4e6a-8b0c-4e6a8c0f2b25";
		public const string BundleName = "items";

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
		public string GetDisplayName() { return RecipeCategoryComponent.GetDisplayName(); }
		public string GetDisplayName(Gender gender) { return RecipeCategoryComponent.GetDisplayName(gender); }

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
