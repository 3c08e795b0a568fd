namespace Game.UI
{
	/// <summary>
	/// What an action bar button does when clicked: use its ability or item, act on the selected
	/// character, or open a submenu row or a window.
	/// </summary>
	public enum AbilityBarButtonType
	{
		None,
		CastAbility,
		ReadOnlyAbility,
		RetargetAbility,
		QuickItem,
		WeaponSet,
		Grimoire,
		EditGrimoire,
		EditChants,
		Empower,
		Crafting,
		Enchanting,
		AIToggle,
		TalkTo,
		TalkToItem,
		SubmenuSpells,
		SubmenuChants,
		SubmenuClassPoolAbilities,
		SubmenuModalGroup,
		SubmenuItems,
		SubmenuWeaponSets,
		SubmenuHotkeys,
	}
}
