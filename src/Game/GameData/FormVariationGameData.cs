using System;
using System.Collections.Generic;
using Onyx;

namespace Game.GameData
{
	/// <summary>
	/// A named animation variation that a change of form plays its animations in.
	/// </summary>
	public class FormVariationGameData : GameDataObject
	{
		private static FormVariationGameData s_empty;

		public static FormVariationGameData Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new FormVariationGameData();
					s_empty.InitEmptyGameDataObject();
				}
				return s_empty;
			}
		}

		public FormVariationComponent FormVariationComponent { get; private set; }

		public int Value { get { return FormVariationComponent.Value; } }

		/// <summary>
		/// A missing component falls back to its Empty, so the pass-throughs never read null.
		/// </summary>
		public override void AssignComponentLinks()
		{
			base.AssignComponentLinks();

			FormVariationComponent = GetComponent(typeof(FormVariationComponent)) as FormVariationComponent;
			if (FormVariationComponent == null)
			{
				FormVariationComponent = Game.GameData.FormVariationComponent.Empty;
			}
		}
	}
}
