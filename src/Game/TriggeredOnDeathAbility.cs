using System;

namespace Game
{
	/// <summary>
	/// An ability that fires when its owner dies.
	/// </summary>
	[Serializable]
	public class TriggeredOnDeathAbility : GenericAbility
	{
		public static readonly new Guid TypeID = new Guid( "b2188a15-f192-5492-9742-c321dd312f5d" );

		public override Guid GetTypeID()
		{
			return TypeID;
		}
	}
}
