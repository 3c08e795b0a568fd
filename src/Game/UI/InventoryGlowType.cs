namespace Game.UI
{
	/// <summary>
	/// The background glow of an inventory slot or a button that shows an item, in the order of
	/// UIInventoryBaseGridItem.GlowType (the two are compared by value).
	/// </summary>
	public enum InventoryGlowType
	{
		None,
		Enchanted,
		Quality,
	}
}
