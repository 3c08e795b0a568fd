using Game.GameData;

namespace Game
{
	/// <summary>
	/// The EquipmentSlot values a weapon's data uses to say which hands it may be held in.
	/// BothPrimaryAndSecondary is a two-handed weapon, which fills both hands.
	/// </summary>
	public static class PermittedEquipmentSlot
	{
		public const EquipmentSlot PrimaryWeaponOnly = EquipmentSlot.PrimaryWeaponOnly;
		public const EquipmentSlot SecondaryWeaponOnly = EquipmentSlot.SecondaryWeaponOnly;
		public const EquipmentSlot BothPrimaryAndSecondary = EquipmentSlot.BothPrimaryAndSecondary;
		public const EquipmentSlot AnyWeapon = EquipmentSlot.AnyWeapon;
	}
}
