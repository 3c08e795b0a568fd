using System;
using System.Collections.Generic;
using Onyx;

namespace Game.GameData
{
	/// <summary>
	/// A type of weapon.
	/// </summary>
	public class WeaponTypeGameData : GameDataObject, IDisplayName
	{
		public const string DataTypeID = "2e4a6c8b-0d1f-4a3e-b5c7-7b3d5f9a1e16";
		public const string BundleName = "items";

		private static WeaponTypeGameData s_empty;

		public static WeaponTypeGameData Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new WeaponTypeGameData();
					s_empty.InitEmptyGameDataObject();
				}
				return s_empty;
			}
		}

		public WeaponTypeComponent WeaponTypeComponent { get; private set; }

		public WeaponType Type { get { return WeaponTypeComponent.Type; } }
		public int DisplayName { get { return WeaponTypeComponent.DisplayName; } }
		public string GetDisplayName() { return WeaponTypeComponent.GetDisplayName(); }
		public string GetDisplayName(Gender gender) { return WeaponTypeComponent.GetDisplayName(gender); }

		public string GetName(Gender gender)
		{
			return GetDisplayName(gender);
		}

		/// <summary>
		/// A missing component falls back to its Empty, so the pass-throughs never read null.
		/// </summary>
		public override void AssignComponentLinks()
		{
			base.AssignComponentLinks();

			WeaponTypeComponent = GetComponent(typeof(WeaponTypeComponent)) as WeaponTypeComponent;
			if (WeaponTypeComponent == null)
			{
				WeaponTypeComponent = Game.GameData.WeaponTypeComponent.Empty;
			}
		}
	}
}
