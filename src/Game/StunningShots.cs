using System;

namespace Game
{
	/// <summary>
	/// A passive that can stun enemies hit by its owner's ranged attacks.
	/// </summary>
	[Serializable]
	public class StunningShots : GenericAbility
	{
		public static readonly new Guid TypeID = new Guid( "6a8efdf3-f2c9-5a5e-b27f-67aa0b963ab1" );

		public override Guid GetTypeID()
		{
			return TypeID;
		}
	}
}
