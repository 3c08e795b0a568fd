using System;
using System.Collections.Generic;
using Onyx;

namespace Game.GameData
{
	/// <summary>
	/// A weapon: an equippable item that makes an attack.
	/// </summary>
	public class WeaponGameData : EquippableGameData
	{
		public const string DataTypeID = "5f7b9d1a-3c2e-4b6f-8a0d-8b0d2f4a6c27";
		public const string BundleName = "items";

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
