using System;

namespace Game
{
	/// <summary>
	/// An ability that answers missed attacks with an attack of its own.
	/// </summary>
	[Serializable]
	public class Riposte : GenericAbility
	{
		public static readonly new Guid TypeID = new Guid( "1aa80287-867f-5300-a106-f6f5cd9ff845" );

		public override Guid GetTypeID()
		{
			return TypeID;
		}
	}
}
