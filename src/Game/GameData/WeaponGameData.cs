using System;
using System.Collections.Generic;
using Onyx;
using UnityEngine;

namespace Game.GameData
{
	/// <summary>
	/// A weapon: an equippable item that makes an attack.
	/// </summary>
	public class WeaponGameData : EquippableGameData
	{
		private static WeaponGameData s_empty;

		public static WeaponGameData Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new WeaponGameData();
					s_empty.InitEmptyGameDataObject();
				}
				return s_empty;
			}
		}

		public WeaponComponent WeaponComponent { get; private set; }

		public AttackBaseGameData Attack { get { return WeaponComponent.Attack; } }
		public Guid AttackID { get { return WeaponComponent.AttackID; } }

		/// <summary>
		/// A weapon's stats are its attack's, in the attack's weapon layout (damage, penetration,
		/// range ...), with the attack made for the item's owner when there is one.
		/// </summary>
		public override string GetStatBlockHelper(Item item, GameObject owner, StatusEffectFormatMode mode, bool advancedMode)
		{
			if (IsNullOrEmpty(Attack))
			{
				return string.Empty;
			}
			Equippable equippable = item as Equippable;
			return Attack.GetString(equippable != null ? equippable.Attack : null, true, owner, null, null, StatBlockUtils.StringKeyColors.Default);
		}

		/// <summary>
		/// A missing component falls back to its Empty, so the pass-throughs never read null.
		/// </summary>
		public override void AssignComponentLinks()
		{
			base.AssignComponentLinks();

			WeaponComponent = GetComponent(typeof(WeaponComponent)) as WeaponComponent;
			if (WeaponComponent == null)
			{
				WeaponComponent = Game.GameData.WeaponComponent.Empty;
			}
		}
	}
}
