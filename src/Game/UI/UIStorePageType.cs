namespace Game.UI
{
	/// <summary>
	/// The pages of the store window: the vendor's goods, the inn's rooms, the hirelings.
	/// </summary>
	public enum UIStorePageType
	{
		Store,
		Inn,
		Recruit,
	}
}
