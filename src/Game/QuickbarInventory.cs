using System;
using Onyx;

namespace Game
{
	/// <summary>
	/// The items a character keeps ready on the quickbar. It has as many slots as the character
	/// has quick slots.
	/// </summary>
	[Serializable]
	public class QuickbarInventory : BaseInventory
	{
		public static new readonly Guid TypeID = new Guid("8e4b1f62-d935-4c07-b2a8-17f5c3e9d604");

		public override Guid GetTypeID()
		{
			return TypeID;
		}

		public override OnyxInt GetMaxItems()
		{
			CharacterStats characterStats = GetComponent<CharacterStats>();
			if (characterStats != null)
			{
				return characterStats.MaxQuickSlots;
			}
			return base.GetMaxItems();
		}
	}
}
