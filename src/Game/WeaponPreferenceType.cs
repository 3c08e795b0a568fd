namespace Game
{
	/// <summary>
	/// Which weapon set an AI character prefers in combat. UsePrimary (0) keeps the set it has;
	/// the others make it look again now and then whether to switch to a melee or ranged set
	/// (for PrefersRangedIfWeaponLoaded, only while the ranged weapon is loaded).
	/// </summary>
	public enum WeaponPreferenceType
	{
		UsePrimary,
		PrefersMelee,
		PrefersRanged,
		PrefersRangedIfWeaponLoaded,
	}
}
