namespace Game
{
	/// <summary>
	/// The equipment a class starts with, shown on a character while it is being created.
	/// </summary>
	public class EquipmentSetData : EquipmentSet
	{
	}
}
