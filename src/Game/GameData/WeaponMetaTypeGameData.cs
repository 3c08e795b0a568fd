using System;
using System.Collections.Generic;
using Onyx;

namespace Game.GameData
{
	/// <summary>
	/// A group of weapon types, such as the proficiencies shown together in character creation.
	/// </summary>
	public class WeaponMetaTypeGameData : GameDataObject, IDisplayName
	{
		private static WeaponMetaTypeGameData s_empty;

		public static WeaponMetaTypeGameData Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new WeaponMetaTypeGameData();
					s_empty.InitEmptyGameDataObject();
				}
				return s_empty;
			}
		}

		public WeaponMetaTypeComponent WeaponMetaTypeComponent { get; private set; }

		public List<WeaponTypeGameData> WeaponTypes { get { return WeaponMetaTypeComponent.WeaponTypes; } }
		public int DisplayName { get { return WeaponMetaTypeComponent.DisplayName; } }
		public string GetDisplayName() { return WeaponMetaTypeComponent.GetDisplayName(); }
		public string GetDisplayName(Gender gender) { return WeaponMetaTypeComponent.GetDisplayName(gender); }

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

			WeaponMetaTypeComponent = GetComponent(typeof(WeaponMetaTypeComponent)) as WeaponMetaTypeComponent;
			if (WeaponMetaTypeComponent == null)
			{
				WeaponMetaTypeComponent = Game.GameData.WeaponMetaTypeComponent.Empty;
			}
		}
	}
}
