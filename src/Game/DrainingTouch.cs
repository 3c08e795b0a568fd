using System;

namespace Game
{
	/// <summary>
	/// An ability that heals its owner by the damage its attack deals.
	/// </summary>
	[Serializable]
	public class DrainingTouch : GenericAbility
	{
		public static readonly new Guid TypeID = new Guid( "0c1c1324-7992-5a5f-a88a-2c2ef53bb03b" );

		public override Guid GetTypeID()
		{
			return TypeID;
		}
	}
}
