using System;
using System.Collections.Generic;
using Onyx;

namespace Game.GameData
{
	/// <summary>
	/// A trait that turns part of the damage taken into wounds.
	/// </summary>
	public class WoundsTraitAbilityGameData : GenericAbilityGameData
	{
		private static WoundsTraitAbilityGameData s_empty;

		public static WoundsTraitAbilityGameData Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new WoundsTraitAbilityGameData();
					s_empty.InitEmptyGameDataObject();
				}
				return s_empty;
			}
		}

		public WoundsTraitAbilityComponent WoundsTraitAbilityComponent { get; private set; }

		public float WoundDamageConversionPercent { get { return WoundsTraitAbilityComponent.WoundDamageConversionPercent; } }

		/// <summary>
		/// A missing component falls back to its Empty, so the pass-throughs never read null.
		/// </summary>
		public override void AssignComponentLinks()
		{
			base.AssignComponentLinks();

			WoundsTraitAbilityComponent = GetComponent(typeof(WoundsTraitAbilityComponent)) as WoundsTraitAbilityComponent;
			if (WoundsTraitAbilityComponent == null)
			{
				WoundsTraitAbilityComponent = Game.GameData.WoundsTraitAbilityComponent.Empty;
			}
		}
	}
}
