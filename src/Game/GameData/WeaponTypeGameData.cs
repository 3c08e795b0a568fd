/*
 * Exposes a weapon type's Type and its gendered name by forwarding to its WeaponTypeComponent.
 * AssignComponentLinks must set that component before any of these members are read. GetName meets
 * IDisplayName by returning the same text as GetDisplayName.
 */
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

			// The as cast also yields null when the component found is of another type, and the
			// fallback below covers that case as well.
			WeaponTypeComponent = GetComponent(typeof(WeaponTypeComponent)) as WeaponTypeComponent;
			if (WeaponTypeComponent == null)
			{
				WeaponTypeComponent = Game.GameData.WeaponTypeComponent.Empty;
			}
		}
	}
}
