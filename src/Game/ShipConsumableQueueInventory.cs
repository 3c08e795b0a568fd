using System;
using Onyx;

namespace Game
{
	/// <summary>
	/// The ship's store of one kind of provision (food or drink): any number of stacks without
	/// limit, eaten from the front of the list.
	/// </summary>
	[Serializable]
	public class ShipConsumableQueueInventory : BaseInventory
	{
		public override bool InfiniteStacking
		{
			get { return true; }
		}

		public override OnyxInt GetMaxItems()
		{
			return OnyxInt.PositiveInfinity;
		}
	}
}
