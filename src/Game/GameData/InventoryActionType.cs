namespace Game.GameData
{
	/// <summary>
	/// What is done with an item in the inventory, each with its own sound.
	/// </summary>
	public enum InventoryActionType
	{
		PickUp,
		Drop,
		Equip,
		Unequip,
		Use,
	}
}
