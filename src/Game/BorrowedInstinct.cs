using System;

namespace Game
{
	/// <summary>
	/// An ability that takes a bonus from the enemy its owner hits.
	/// </summary>
	[Serializable]
	public class BorrowedInstinct : GenericAbility
	{
		public static readonly new Guid TypeID = new Guid( "b9b244ad-9ff4-5702-b77f-a7e6e1d78bd7" );

		public override Guid GetTypeID()
		{
			return TypeID;
		}
	}
}
