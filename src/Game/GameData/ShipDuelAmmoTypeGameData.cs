/*
 * Exposes a cannon ammunition record by forwarding each property and text lookup to its
 * ShipDuelAmmoTypeComponent. AssignComponentLinks must run before any pass-through is read,
 * because until then the component property is null. After it has run, a record without the
 * component reads the shared Empty component instead.
 */
using System;
using System.Collections.Generic;
using Onyx;

namespace Game.GameData
{
	/// <summary>
	/// A cannon ammunition type and how its damage splits over the ship's damage types.
	/// </summary>
	public class ShipDuelAmmoTypeGameData : GameDataObject, IDisplayName
	{
		public const string DataTypeID = "ff33f09a-0d8c-42d4-a16d-facbcb890088";
		public const string BundleName = "ships";

		private static ShipDuelAmmoTypeGameData s_empty;

		/// <summary>
		/// Built on the first read and reused afterwards, so InitEmptyGameDataObject runs only when
		/// the instance is created.
		/// </summary>
		public static ShipDuelAmmoTypeGameData Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new ShipDuelAmmoTypeGameData();
					s_empty.InitEmptyGameDataObject();
				}
				return s_empty;
			}
		}

		public ShipDuelAmmoTypeComponent ShipDuelAmmoTypeComponent { get; private set; }

		public string Icon { get { return ShipDuelAmmoTypeComponent.Icon; } }
		public bool IsStandard { get { return ShipDuelAmmoTypeComponent.IsStandard; } }
		public int UIOrder { get { return ShipDuelAmmoTypeComponent.UIOrder; } }
		public ShipDuelDamageTypeWeight[] DamageTypes { get { return ShipDuelAmmoTypeComponent.DamageTypes; } }
		public int DisplayName { get { return ShipDuelAmmoTypeComponent.DisplayName; } }
		public string GetDisplayName() { return ShipDuelAmmoTypeComponent.GetDisplayName(); }
		public string GetDisplayName(Gender gender) { return ShipDuelAmmoTypeComponent.GetDisplayName(gender); }
		public int Description { get { return ShipDuelAmmoTypeComponent.Description; } }
		public string GetDescription() { return ShipDuelAmmoTypeComponent.GetDescription(); }
		public string GetDescription(Gender gender) { return ShipDuelAmmoTypeComponent.GetDescription(gender); }
		/// <summary>
		/// The key name is the icon path's file name without folder or extension, looked up in the
		/// game-system icons atlas; an Icon of "icons/ammo_chain.png" gives "ammo_chain".
		/// </summary>
		public SpriteKey GetSpriteIcon() { return new SpriteKey(UI.UIAtlasManager.Instance.GameSystemIcons, System.IO.Path.GetFileNameWithoutExtension(Icon)); }

		/// <summary>
		/// Gives the same text as GetDisplayName(gender).
		/// </summary>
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

			ShipDuelAmmoTypeComponent = GetComponent(typeof(ShipDuelAmmoTypeComponent)) as ShipDuelAmmoTypeComponent;
			if (ShipDuelAmmoTypeComponent == null)
			{
				ShipDuelAmmoTypeComponent = Game.GameData.ShipDuelAmmoTypeComponent.Empty;
			}
		}
	}
}
