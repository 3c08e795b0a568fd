namespace Game
{
	/// <summary>
	/// Why an ability can't be used now. Each value is a bit in GenericAbility.NotReadyMask, so there are fewer than 32.
	/// </summary>
	public enum NotReadyValue
	{
		NotInitialized,
		Disabled,
		Dead,
		InRecovery,
		InModalRecovery,
		AtMaxPer,
		NotEnoughPowerPool,
		NotEnoughAccruedResource,
		GrimoireCooldown,
		InvalidLevel,
		FailedPrerequisite,
		InStealth,
		Invisible,
		OnlyInCombat,
		OnlyOutsideCombat,
		NotWhileMoving,
		InvalidWeaponsEquipped,
	}
}
