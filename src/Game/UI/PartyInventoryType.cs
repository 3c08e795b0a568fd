namespace Game.UI
{
	/// <summary>
	/// Which of the party's inventories a trading screen shows beside the vendor's: the party's
	/// shared inventory or the stash.
	/// </summary>
	public enum PartyInventoryType
	{
		Inventory,
		Stash,
	}
}
