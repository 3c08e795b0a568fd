namespace Game
{
	/// <summary>
	/// The hands a weapon may be held in. BothPrimaryAndSecondary is a two-handed weapon, which
	/// fills both hands.
	/// </summary>
	public enum PermittedEquipmentSlot
	{
		None,
		PrimaryWeaponOnly,
		SecondaryWeaponOnly,
		BothPrimaryAndSecondary,
		AnyWeapon
	}
}
