namespace Game
{
	/// <summary>
	/// Which of a character's weapons an ambient animation hides.
	/// </summary>
	public enum WeaponHideType
	{
		None,
		All,
		Held,
		Sheathed
	}
}
