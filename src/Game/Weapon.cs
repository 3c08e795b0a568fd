using System;
using Game.GameData;

namespace Game
{
	/// <summary>
	/// An equippable made from weapon data; its attack comes from that data.
	/// </summary>
	[Serializable]
	public class Weapon : Equippable
	{
		public static new readonly Guid TypeID = new Guid("3d9f6b20-a4c1-4e85-9b7d-f0e2c5a18b96");

		public override Guid GetTypeID()
		{
			return TypeID;
		}

		public WeaponGameData WeaponGameData
		{
			get { return ItemData as WeaponGameData; }
		}

		/// <summary>
		/// A universal weapon counts as every weapon type, so any proficiency covers it.
		/// </summary>
		public bool IsUniversalType
		{
			get { return EquipmentType == WeaponType.Universal; }
		}

		public Stance Stance
		{
			get { return IsTwoHanded ? Stance.TwoHanded : Stance.OneHanded; }
		}

		/// <summary>
		/// The animator stance the weapon is held in (an int of Game.AnimationStance): bows are
		/// ranged, the rest one- or two-handed.
		/// </summary>
		public int AnimationStance
		{
			get
			{
				if (EquipmentType == WeaponType.HuntingBow || EquipmentType == WeaponType.WarBow)
				{
					return (int)Game.AnimationStance.ranged;
				}
				return (int)(IsTwoHanded ? Game.AnimationStance.two_handed : Game.AnimationStance.one_handed);
			}
		}
	}
}
