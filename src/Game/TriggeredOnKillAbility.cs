using System;

namespace Game
{
	/// <summary>
	/// An ability that fires when its owner kills an enemy.
	/// </summary>
	[Serializable]
	public class TriggeredOnKillAbility : GenericAbility
	{
		public static readonly new Guid TypeID = new Guid( "3ffa092e-b094-5454-b004-b24b332730e3" );

		public override Guid GetTypeID()
		{
			return TypeID;
		}
	}
}
