using System;
using Onyx;

namespace Game
{
	/// <summary>
	/// The party's stash: any number of items, in stacks without limit.
	/// </summary>
	[Serializable]
	public class StashInventory : BaseInventory
	{
		public static new readonly Guid TypeID = new Guid("c2d7a4e9-3b16-4f58-a0c3-6e9b1f7d4a82");

		public override Guid GetTypeID()
		{
			return TypeID;
		}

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
