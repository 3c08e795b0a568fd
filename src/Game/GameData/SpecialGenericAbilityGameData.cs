using System;
using System.Collections.Generic;
using Onyx;

namespace Game.GameData
{
	/// <summary>
	/// An ability whose behaviour is one of the special kinds listed by SpecialGenericAbilityType.
	/// </summary>
	public class SpecialGenericAbilityGameData : GenericAbilityGameData
	{
		private static SpecialGenericAbilityGameData s_empty;

		public static SpecialGenericAbilityGameData Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new SpecialGenericAbilityGameData();
					s_empty.InitEmptyGameDataObject();
				}
				return s_empty;
			}
		}

		public SpecialGenericAbilityComponent SpecialGenericAbilityComponent { get; private set; }

		public SpecialGenericAbilityType SpecialGenericAbilityType { get { return SpecialGenericAbilityComponent.SpecialGenericAbilityType; } }

		/// <summary>
		/// A missing component falls back to its Empty, so the pass-throughs never read null.
		/// </summary>
		public override void AssignComponentLinks()
		{
			base.AssignComponentLinks();

			SpecialGenericAbilityComponent = GetComponent(typeof(SpecialGenericAbilityComponent)) as SpecialGenericAbilityComponent;
			if (SpecialGenericAbilityComponent == null)
			{
				SpecialGenericAbilityComponent = Game.GameData.SpecialGenericAbilityComponent.Empty;
			}
		}
	}
}
