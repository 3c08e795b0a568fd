namespace Game
{
	/// <summary>
	/// The parameters of a status effect: which ones a status effect type uses, which ones an
	/// instance overrides, and which ones rule an effect out of a query.
	/// </summary>
	[System.Flags]
	public enum StatusEffectDataType
	{
		None = 0,
		UsesValue = 1 << 0,
		UsesDamageTypeValue = 1 << 1,
		UsesClassValue = 1 << 2,
		UsesAttackFilter = 1 << 3,
		UsesWeaponTypeValue = 1 << 4,
		UsesSkillValue = 1 << 5,
		UsesKeywordValue = 1 << 6,
		UsesAfflictionTypeValue = 1 << 7,
		UsesStatusEffectValue = 1 << 8,
		UsesExtraValue = 1 << 9,
		UsesHitTypeValue = 1 << 10,
	}
}
